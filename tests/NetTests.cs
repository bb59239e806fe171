// Network play, a server and a client on this machine, and the session's rules the net inputers rest on.
// One peer runs here, the other as a second process (Play.dll, a project reference) on its README input script.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Play;
using UnityEngine;
using Xunit;
using static Tests.GameFlow;

namespace Tests
{
    public class NetTests
    {
        static garterexPawnManager Manager => garterexPawnManager.Instance;

        // Runs this peer for the given game time beside the other peer's process; returns what that process printed.
        static string RunBeside(string role, int port, string script, float seconds, Action run)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
            foreach (var arg in new[] { typeof(NetSession).Assembly.Location, PlayFile(script), role, port.ToString(), "--seconds",
                         seconds.ToString(CultureInfo.InvariantCulture), "--log-state" })
                info.ArgumentList.Add(arg);
            using var peer = Process.Start(info);
            var output = peer.StandardOutput.ReadToEndAsync();
            try
            {
                run();
            }
            finally
            {
                BoltNetwork.Shutdown();
                if (!peer.WaitForExit(60000))
                    peer.Kill();
            }
            Assert.True(peer.HasExited && peer.ExitCode == 0);
            return output.Result;
        }

        [Fact]
        public void ServerAndClientReachBattleWhereEachSidesInputReachesItsPawn()
        {
            GameHost.Start(InputScript.Load(PlayFile("net-server.txt")));
            int port = NetSession.Start(true, 0);
            var client = RunBeside("--client", port, "net-client.txt", 18f, () => GameHost.Run(17.5f));
            Assert.Contains("Server & Client inputer is ready", EngineHost.Log);
            Assert.Contains("Server & Client inputer is ready", client);
            Assert.Contains("[10.0s] garterexGameStateMachine > garterexGameState_Select", client);
            Assert.Contains("[17.0s] garterexGameStateMachine > garterexGameState_Battle", client);
            Assert.Equal(garterexGame.ModeType.Server, garterexGame.Instance.CurrentModeType);
            Assert.True(garterexGame.Instance.IsInBattleState());
            // The server owns every entity and controls its own pair; the client's pair is the client's to control.
            var own = new Component[] { a3boltNetInputerManager.GetServerSelectorInputer(), a3boltNetInputerManager.GetServerPawnInputer() };
            var theirs = new Component[] { a3boltNetInputerManager.GetClientSelectorInputer(), a3boltNetInputerManager.GetClientPawnInputer() };
            Assert.All(own.Concat(theirs), c => Assert.True(c.GetComponent<BoltEntity>().isOwner));
            Assert.All(own, c => Assert.True(c.GetComponent<BoltEntity>().hasControl));
            Assert.All(theirs, c => Assert.False(c.GetComponent<BoltEntity>().hasControl));
            // Each player's select input moved its own side: P2's picks are the client's commands, executed here.
            Assert.Equal(new[] { 1, 2 }, Manager.P1SelectPawnIndexList);
            Assert.Equal(new[] { 2, 3 }, Manager.P2SelectPawnIndexList);
            Assert.Equal(new Vector2(1f, 0f), garterexHudTimer.Instance.P1Pawn.PendingWeaponJoystick);
            // The client presses one device, the one it confirmed and picked with: P2's weapon here turns from 135 degrees to it.
            Assert.Equal(new Vector2(-1f, 0f), garterexHudTimer.Instance.P2Pawn.PendingWeaponJoystick);
            Assert.Equal(180f, garterexHudTimer.Instance.P2Pawn.Weapon.Rigidbody.rotation, 0);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ClientSelectsOnlyThroughTheServerAndMirrorsItsState()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            GameHost.Start(InputScript.Parse("7.0 0 Confirm", "7.5 0 Vertical-", "8.0 0 Confirm",
                "10.5 0 Horizontal-", "11.0 0 Confirm", "11.5 0 Cancel"));
            NetSession.Start(false, port);
            int picked = 0;
            RunBeside("--server", port, "net-server.txt", 12.5f, () =>
            {
                GameHost.Run(11.3f);
                picked = Sel2.GetResultIndex0();
                GameHost.Run(0.7f);
            });
            Assert.Equal(garterexGame.ModeType.Client, garterexGame.Instance.CurrentModeType);
            // The client owns nothing and controls only its own pair.
            var own = new Component[] { a3boltNetInputerManager.GetClientSelectorInputer(), a3boltNetInputerManager.GetClientPawnInputer() };
            var theirs = new Component[] { a3boltNetInputerManager.GetServerSelectorInputer(), a3boltNetInputerManager.GetServerPawnInputer() };
            Assert.All(own.Concat(theirs), c => Assert.False(c.GetComponent<BoltEntity>().isOwner));
            Assert.All(own, c => Assert.True(c.GetComponent<BoltEntity>().hasControl));
            Assert.All(theirs, c => Assert.False(c.GetComponent<BoltEntity>().hasControl));
            // No selector inputer runs here: P2 moved, picked and cancelled as the server's state came back.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<garterexSelectorInputer_Player>());
            Assert.Equal(2, picked);
            Assert.Equal((-1, 2), (Sel2.GetResultIndex0(), Sel2.CurrentButton.Index));
            // P1 follows the server's picks through the state callbacks.
            Assert.Equal((1, 2), (Sel1.GetResultIndex0(), Sel1.GetResultIndex1()));
            // The Left command's result came back to the controller with resetState (the inputer logs it once).
            Assert.Single(EngineHost.Log, l => Regex.IsMatch(l, @"^-?\d+    \d+   $"));
        }
    }
}
