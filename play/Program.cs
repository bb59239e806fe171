// The start: `dotnet run --project play -- <input script> [--seconds N] [--seed N] [--log-state] [--server|--client <port>]`.
using System;
using System.Globalization;
using UnityEngine;

namespace Play
{
    public static class Program
    {
        /// <summary>
        /// Each flag consumes the next argument through ++i; any other argument becomes the script
        /// path, and the last one given wins.
        /// </summary>
        public static int Main(string[] args)
        {
            string script = null;
            float seconds = 60f;
            int seed = 1;
            bool logState = false;
            bool? server = null;
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--log-state": logState = true; break;
                    case "--server":
                    // --server and --client share this case; server is true only for --server.
                    case "--client": server = args[i] == "--server"; port = int.Parse(args[++i]); break;
                    default: script = args[i]; break;
                }
            }
            PlayerPrefs.FilePath = "playerprefs.txt";
            GameHost.Start(script == null ? null : InputScript.Load(script), seed);
            // Started after GameHost.Start, so it wraps the loader that Start installed.
            if (server.HasValue)
                NetSession.Start(server.Value, port);
            float nextLog = 0f;
            // A reload builds the new scene at the end of a frame and its game starts in the next: the log waits for it.
            bool reloaded = false;
            // Wraps whatever loader is current, the network one included, so both still run.
            var load = EngineHost.SceneLoader;
            EngineHost.SceneLoader = index =>
            {
                load(index);
                reloaded = true;
            };
            while (EngineHost.GameTime < seconds && !EngineHost.QuitRequested)
            {
                reloaded = false;
                GameHost.Frame();
                // Logs about once per game second; when a frame reloads, nextLog does not advance,
                // so the log comes on the next frame.
                if (logState && EngineHost.GameTime >= nextLog && !reloaded)
                {
                    nextLog += 1f;
                    Console.Write("[" + EngineHost.GameTime.ToString("F1", CultureInfo.InvariantCulture) + "s] ");
                    // A failing LogState, including a missing menu item, is logged and the run
                    // continues.
                    try
                    {
                        Kit.Menu(garterexGame.Instance, "LogState");
                    }
                    catch (Exception e)
                    {
                        EngineHost.LogException(e);
                    }
                }
            }
            // Returns 0 on every path.
            return 0;
        }
    }
}
