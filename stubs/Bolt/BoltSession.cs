// Stands in for the Bolt network runtime's session (internal): one peer over TCP, stepped in lock-step at every fixed
// step. Wire: text lines; at each step a peer sends its messages and "end <frame>", then reads the peer's up to its end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Bolt
{
    internal static class BoltSession
    {
        const int Timeout = 30000;
        internal static readonly Dictionary<int, GameObject> s_Prefabs = new Dictionary<int, GameObject>();
        static readonly SortedDictionary<int, BoltEntity> s_Entities = new SortedDictionary<int, BoltEntity>();
        static readonly Dictionary<int, Command> s_Pending = new Dictionary<int, Command>();
        static readonly List<Func<string>> s_Out = new List<Func<string>>();
        static BoltConnection s_Connection;
        static TcpListener s_Listener;
        static TcpClient s_Peer;
        static StreamReader s_In;
        static StreamWriter s_Writer;
        static GameObject s_Poll;
        static string s_Address;
        static int s_Port, s_NextId, s_NextSeq;
        static bool s_Connecting;

        static BoltSession()
        {
            EngineHost.Resetting += Shutdown;
        }

        internal static int Start(bool server, string address, int port)
        {
            Shutdown();
            BoltNetwork.s_IsServer = server;
            BoltNetwork.s_IsClient = !server;
            s_Address = address;
            s_Port = port;
            if (server)
            {
                s_Listener = new TcpListener(IPAddress.Parse(address), port);
                s_Listener.Start();
                s_Port = ((IPEndPoint)s_Listener.LocalEndpoint).Port;
            }
            s_Connecting = true;
            s_Poll = new GameObject("BoltPoll");
            Object.DontDestroyOnLoad(s_Poll);
            s_Poll.AddComponent<BoltPoll>();
            return s_Port;
        }

        internal static void Shutdown()
        {
            BoltNetwork.s_IsServer = BoltNetwork.s_IsClient = false;
            BoltNetwork.s_Frame = BoltNetwork.s_ServerFrame = 0;
            s_Peer?.Close();
            s_Listener?.Stop();
            s_Peer = null;
            s_Listener = null;
            s_In = null;
            s_Writer = null;
            s_Connecting = false;
            s_Entities.Clear();
            s_Pending.Clear();
            s_Out.Clear();
            if (s_Poll)
                Object.Destroy(s_Poll);
        }

        static bool Running
        {
            get { return BoltNetwork.s_IsServer || BoltNetwork.s_IsClient; }
        }

        internal static void SceneLoaded(string map)
        {
            if (!Running)
                return;
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(BoltSession).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == "Stubs"))
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(GlobalEventListener).IsAssignableFrom(t) && !t.IsAbstract)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            foreach (var t in types)
            {
                var a = t.GetCustomAttribute<BoltGlobalBehaviourAttribute>();
                if (a != null && (a.m_Scenes.Length == 0 || a.m_Scenes.Contains(map)) && (a.m_Mode != BoltNetworkModes.Server || BoltNetwork.s_IsServer))
                    EngineHost.AddComponent(new GameObject(t.Name), t);
            }
            ToListeners(l => l.SceneLoadLocalDone(map));
            Send("scene " + map);
        }

        internal static void Send(string line)
        {
            Send(() => line);
        }

        static void Send(Func<string> line)
        {
            if (Running)
                s_Out.Add(line);
        }

        internal static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                EngineHost.LogException(e);
            }
        }

        internal static void ToListeners(Action<GlobalEventListener> a)
        {
            foreach (var l in Object.FindObjectsOfType<GlobalEventListener>())
                Call(() => a(l));
        }

        static EntityBehaviour[] Behaviours(BoltEntity e)
        {
            return e.gameObject.m_Components.OfType<EntityBehaviour>().ToArray();
        }

        static void Execute(BoltEntity e, Command cmd, bool resetState)
        {
            foreach (var b in Behaviours(e))
                Call(() => b.ExecuteCommand(cmd, resetState));
        }

        // The entity of a registered prefab with its state; the owner numbers it and announces it (with control) at its next step.
        internal static BoltEntity Create(int prefab, int id, bool owner, bool control)
        {
            if (!s_Prefabs.TryGetValue(prefab, out var go) || !go)
                throw new InvalidOperationException("No Bolt prefab registered for id " + prefab);
            var e = Object.Instantiate(go).GetComponent<BoltEntity>();
            e.m_Id = owner ? ++s_NextId : id;
            e.m_IsOwner = owner;
            e.m_HasControl = control;
            var behaviours = Behaviours(e);
            var stateInterface = behaviours.Select(b => b.GetType()).Select(StateOf).FirstOrDefault(t => t != null);
            if (stateInterface != null)
            {
                var state = (State)Activator.CreateInstance(typeof(State).Assembly.GetTypes()
                    .First(t => !t.IsAbstract && typeof(State).IsAssignableFrom(t) && stateInterface.IsAssignableFrom(t)), true);
                state.m_Entity = e;
                e.m_State = state;
            }
            s_Entities[e.m_Id] = e;
            if (owner)
                Send(() =>
                {
                    e.m_Announced = true;
                    return "create " + e.m_Id + " " + prefab + " " + (e.m_Controller != null ? 1 : 0);
                });
            foreach (var b in behaviours)
                Call(b.Attached);
            ToListeners(l => l.EntityAttached(e));
            if (control)
                ToListeners(l => l.ControlOfEntityGained(e));
            return e;
        }

        static Type StateOf(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(EntityBehaviour<>))
                    return t.GetGenericArguments()[0];
            return null;
        }

        // One fixed step: the controller's commands, the owner's transforms, then the exchange with the peer.
        internal static void Step()
        {
            if (s_Connecting)
                Connect();
            BoltNetwork.s_Frame++;
            if (BoltNetwork.s_IsServer)
                BoltNetwork.s_ServerFrame = BoltNetwork.s_Frame;
            foreach (var e in s_Entities.Values.Where(x => x && x.m_HasControl).ToArray())
            {
                foreach (var b in Behaviours(e))
                    Call(b.SimulateController);
                var commands = e.m_Commands.ToArray();
                e.m_Commands.Clear();
                foreach (var cmd in commands)
                {
                    if (!e.m_IsOwner)
                    {
                        cmd.m_Seq = ++s_NextSeq;
                        s_Pending[cmd.m_Seq] = cmd;
                        Send("cmd " + e.m_Id + " " + cmd.m_Seq + " " + cmd.GetType().FullName + Pack(cmd));
                    }
                    Execute(e, cmd, false);
                }
            }
            foreach (var e in s_Entities.Values.Where(x => x && x.m_IsOwner && x.m_State is State))
            {
                var transforms = ((State)e.m_State).m_Transforms;
                for (int i = 0; i < transforms.Count; i++)
                {
                    var t = transforms[i];
                    if (t.m_Simulate && (t.m_Sent == null || t.m_Sent.Value != t.m_Simulate.position))
                    {
                        var p = (t.m_Sent = t.m_Simulate.position).Value;
                        Send("pos " + e.m_Id + " " + i + " " + Format(p.x) + " " + Format(p.y) + " " + Format(p.z));
                    }
                }
            }
            if (s_In == null)
                s_Out.Clear();
            else
                Exchange();
        }

        static void Connect()
        {
            s_Connecting = false;
            try
            {
                if (BoltNetwork.s_IsServer)
                {
                    var accept = s_Listener.AcceptTcpClientAsync();
                    // Accepting the client blocks the frame for up to 30 seconds, and the client's
                    // connect loop also blocks; Bolt connects asynchronously and does not stall
                    // the game loop while it waits for a peer.
                    if (!accept.Wait(Timeout))
                        throw new TimeoutException("no client came to port " + s_Port);
                    s_Peer = accept.Result;
                }
                else
                {
                    for (var end = DateTime.UtcNow.AddMilliseconds(Timeout); s_Peer == null; Thread.Sleep(50))
                    {
                        try
                        {
                            s_Peer = new TcpClient(s_Address, s_Port);
                        }
                        catch (SocketException) when (DateTime.UtcNow < end)
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Bolt: no connection: " + e.Message);
                return;
            }
            s_Peer.NoDelay = true;
            s_Peer.ReceiveTimeout = Timeout;
            var stream = s_Peer.GetStream();
            s_In = new StreamReader(stream, new UTF8Encoding(false));
            s_Writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
            s_Connection = new BoltConnection();
            Debug.Log("Bolt: connected to the " + (BoltNetwork.s_IsServer ? "client" : "server"));
            ToListeners(l => l.Connected(s_Connection));
        }

        static void Exchange()
        {
            string line;
            try
            {
                var text = new StringBuilder();
                foreach (var f in s_Out)
                    text.Append(f()).Append('\n');
                s_Out.Clear();
                text.Append("end ").Append(BoltNetwork.s_Frame).Append('\n');
                s_Writer.Write(text);
                s_Writer.Flush();
                // Each step blocks on the socket until the peer's "end" line arrives, so both
                // peers advance only together; Bolt does not hold its simulation waiting for
                // remote packets.
                while ((line = s_In.ReadLine()) != null && !line.StartsWith("end "))
                    Call(() => Apply(line.Split(' ')));
            }
            catch (IOException e)
            {
                line = null;
                Debug.LogError("Bolt: " + e.Message);
            }
            if (line == null)
            {
                Debug.Log("Bolt: the peer left");
                s_Peer.Close();
                s_In = null;
            }
            else if (BoltNetwork.s_IsClient)
                BoltNetwork.s_ServerFrame = int.Parse(line.Substring(4));
        }

        static void Apply(string[] f)
        {
            if (f[0] == "scene")
            {
                ToListeners(l => l.SceneLoadRemoteDone(s_Connection));
                return;
            }
            if (f[0] == "create")
            {
                Create(int.Parse(f[2]), int.Parse(f[1]), false, f[3] == "1");
                return;
            }
            if (!s_Entities.TryGetValue(int.Parse(f[1]), out var e) || !e)
                return;
            switch (f[0])
            {
                case "control":
                    // Losing control only clears the flag and calls no listener; Bolt also raises
                    // ControlOfEntityLost, which GlobalEventListener here does not offer.
                    e.m_HasControl = f[2] == "1";
                    if (e.m_HasControl)
                        ToListeners(l => l.ControlOfEntityGained(e));
                    break;
                case "cmd":
                    var cmd = (Command)Activator.CreateInstance(typeof(Command).Assembly.GetType(f[3]), true);
                    Unpack(cmd, f, 4);
                    Execute(e, cmd, false);
                    Send("result " + e.m_Id + " " + f[2] + Pack(ResultOf(cmd)));
                    break;
                case "result":
                    if (s_Pending.Remove(int.Parse(f[2]), out var sent))
                    {
                        Unpack(ResultOf(sent), f, 3);
                        // Only the confirmed command runs again, with resetState true, and
                        // commands queued after it are not replayed; Bolt resets to the owner's
                        // result and then re-executes the later unconfirmed commands.
                        Execute(e, sent, true);
                    }
                    break;
                case "state":
                    var property = e.m_State.GetType().GetProperty(f[2]);
                    Call(() => property.SetValue(e.m_State, Parse(property.PropertyType, f[3])));
                    break;
                case "pos":
                    var t = ((State)e.m_State).m_Transforms[int.Parse(f[2])];
                    if (t.m_Simulate)
                        t.m_Simulate.position = new Vector3(float.Parse(f[3], CultureInfo.InvariantCulture),
                            float.Parse(f[4], CultureInfo.InvariantCulture), float.Parse(f[5], CultureInfo.InvariantCulture));
                    break;
            }
        }

        // ---- the values on the wire: a command's input and result are their settable properties, by name.

        static object ResultOf(Command cmd)
        {
            return cmd.GetType().GetProperty("Result")?.GetValue(cmd);
        }

        static PropertyInfo[] Fields(object o)
        {
            return o == null ? new PropertyInfo[0] : o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetSetMethod() != null).OrderBy(p => p.Name, StringComparer.Ordinal).ToArray();
        }

        static string Pack(object o)
        {
            return string.Concat(Fields(o).Select(p => " " + Format(p.GetValue(o))));
        }

        static void Unpack(object o, string[] f, int at)
        {
            foreach (var p in Fields(o))
                p.SetValue(o, Parse(p.PropertyType, f[at++]));
        }

        internal static string Format(object v)
        {
            if (v is bool b)
                return b ? "1" : "0";
            if (v is Vector2 w)
                return Format(w.x) + "," + Format(w.y);
            if (v is float x)
                return x.ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static object Parse(Type t, string s)
        {
            if (t == typeof(bool))
                return s == "1";
            if (t == typeof(Vector2))
                return new Vector2((float)Parse(typeof(float), s.Split(',')[0]), (float)Parse(typeof(float), s.Split(',')[1]));
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }

    // Steps the session at each fixed step, before the game's scripts.
    [DefaultExecutionOrder(-32000)]
    internal sealed class BoltPoll : MonoBehaviour
    {
        void FixedUpdate()
        {
            BoltSession.Step();
        }
    }
}
