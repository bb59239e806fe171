// Stands in for Rewired (input devices): players 0 and 1, their actions, a shared keyboard and one joystick each; the host sets the input.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Input comes only from the host: SetInput stores each player's action value, tagged with the
    /// keyboard or that player's joystick, and ClearInput drops them all. At the start of every
    /// frame and every fixed step, Snapshot copies the nonzero values from enabled controllers into
    /// that loop's record. It also notes as "down" each value whose sign changed since the previous
    /// snapshot. Player and Controller reads go to the fixed-step record while a fixed step runs
    /// and to the frame record otherwise, and again skip disabled controllers. An engine reset
    /// empties both records and turns every controller back on.
    /// </summary>
    public class Controller
    {
        internal Controller()
        {
        }

        public bool enabled { get; set; } = true;

        public bool GetAnyButtonDown()
        {
            return enabled && ReInput.AnyDown(e => e.Source == this);
        }
    }

    public class ControllerWithAxes : Controller
    {
        internal ControllerWithAxes()
        {
        }
    }

    public sealed class Joystick : ControllerWithAxes
    {
        internal Joystick()
        {
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard()
        {
        }
    }

    public class Player
    {
        public sealed class ControllerHelper
        {
            internal Controller[] m_Controllers;

            public IEnumerable<Controller> Controllers
            {
                get { return m_Controllers; }
            }
        }

        readonly int m_Id;
        readonly ControllerHelper m_Helper = new ControllerHelper();

        internal Player(int id, Keyboard keyboard, Joystick joystick)
        {
            m_Id = id;
            m_Helper.m_Controllers = new Controller[] { keyboard, joystick };
        }

        public int id
        {
            get { return m_Id; }
        }

        public ControllerHelper controllers
        {
            get { return m_Helper; }
        }

        public bool GetButton(string actionName)
        {
            return ReInput.Value(m_Id, actionName) > 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return ReInput.AnyDown(e => e.Player == m_Id && e.Action == actionName && e.Sign > 0);
        }

        public bool GetNegativeButtonDown(string actionName)
        {
            return ReInput.AnyDown(e => e.Player == m_Id && e.Action == actionName && e.Sign < 0);
        }

        public bool GetAnyButtonDown()
        {
            return ReInput.AnyDown(e => e.Player == m_Id && e.Sign > 0);
        }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(ReInput.Value(m_Id, xAxisActionName), ReInput.Value(m_Id, yAxisActionName));
        }
    }

    public static class ReInput
    {
        public sealed class ControllerHelper
        {
            internal readonly Keyboard m_Keyboard = new Keyboard();
            internal readonly Joystick[] m_Joysticks = { new Joystick(), new Joystick() };

            public IList<Joystick> Joysticks
            {
                get { return Array.AsReadOnly(m_Joysticks); }
            }

            public Keyboard Keyboard
            {
                get { return m_Keyboard; }
            }
        }

        public sealed class PlayerHelper
        {
            internal Player[] m_Players;

            public Player GetPlayer(int playerId)
            {
                return m_Players[playerId];
            }
        }

        // One input of an action: its value and the controller it comes from (also used for a side that went down).
        internal struct Entry
        {
            public int Player;
            public string Action;
            public float Value;
            public int Sign;
            public Controller Source;
        }

        // What one update loop (Update or FixedUpdate) saw at its last start: the values, and the sides that went down.
        sealed class Loop
        {
            public readonly Dictionary<(int, string), Entry> Now = new Dictionary<(int, string), Entry>();
            public readonly List<Entry> Down = new List<Entry>();
        }

        static readonly ControllerHelper s_Controllers = new ControllerHelper();
        static readonly PlayerHelper s_Players = new PlayerHelper();
        static readonly Dictionary<(int, string), Entry> s_Set = new Dictionary<(int, string), Entry>();
        static readonly Loop s_Update = new Loop(), s_Fixed = new Loop();

        static ReInput()
        {
            var c = s_Controllers;
            s_Players.m_Players = new[] { new Player(0, c.m_Keyboard, c.m_Joysticks[0]), new Player(1, c.m_Keyboard, c.m_Joysticks[1]) };
            EngineHost.FrameStarted += () => Snapshot(s_Update);
            EngineHost.FixedStepStarted += () => Snapshot(s_Fixed);
            EngineHost.Resetting += () =>
            {
                ClearInput();
                foreach (var loop in new[] { s_Update, s_Fixed })
                {
                    loop.Now.Clear();
                    loop.Down.Clear();
                }
                c.m_Keyboard.enabled = true;
                foreach (var j in c.m_Joysticks)
                    j.enabled = true;
            };
        }

        public static ControllerHelper controllers
        {
            get { return s_Controllers; }
        }

        public static PlayerHelper players
        {
            get { return s_Players; }
        }

        /// <summary>
        /// The host's part: sets, for the frames from the next one on, player playerId's action to value (an axis
        /// -1..1, or a button: 1 pressed, 0 released), coming from the keyboard or from that player's joystick.
        /// </summary>
        public static void SetInput(int playerId, string action, float value, bool fromKeyboard)
        {
            var source = fromKeyboard ? (Controller)s_Controllers.m_Keyboard : s_Controllers.m_Joysticks[playerId];
            s_Set[(playerId, action)] = new Entry { Player = playerId, Action = action, Value = value, Source = source };
        }

        // Releases every action of both players (seen from the next frame on).
        internal static void ClearInput()
        {
            s_Set.Clear();
        }

        // A controller that is off gives nothing: it is left out of the snapshot, and again when read.
        static void Snapshot(Loop loop)
        {
            var before = new Dictionary<(int, string), Entry>(loop.Now);
            loop.Now.Clear();
            loop.Down.Clear();
            foreach (var kv in s_Set)
            {
                var e = kv.Value;
                if (e.Value == 0f || !e.Source.enabled)
                    continue;
                loop.Now[kv.Key] = e;
                e.Sign = Math.Sign(e.Value);
                if (!before.TryGetValue(kv.Key, out var was) || Math.Sign(was.Value) != e.Sign)
                    loop.Down.Add(e);
            }
        }

        static Loop Current
        {
            get { return EngineHost.InFixedStep ? s_Fixed : s_Update; }
        }

        internal static float Value(int player, string action)
        {
            return Current.Now.TryGetValue((player, action), out var e) && e.Source.enabled ? e.Value : 0f;
        }

        internal static bool AnyDown(Func<Entry, bool> match)
        {
            foreach (var e in Current.Down)
                if (e.Source.enabled && match(e))
                    return true;
            return false;
        }
    }
}
