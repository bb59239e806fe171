// An input script: at which game time which player presses which action, for how long, from which device.
// One press per line: <time> <player> <action>[+|-] [duration] [keyboard|joystick]; '#' starts a comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;

namespace Play
{
    /// <summary>
    /// Presses are kept in the order they are added; GameHost.Frame calls Feed once per frame.
    /// </summary>
    public sealed class InputScript
    {
        public static readonly string[] Actions = { "Horizontal", "Vertical", "Confirm", "Cancel", "Command" };

        sealed class Press
        {
            /// <summary>
            /// Value is +1, or -1 when the action carries a '-' suffix.
            /// </summary>
            public float Time, Duration, Value;
            public int Player;
            public string Action;
            public bool Keyboard;
        }

        readonly List<Press> _presses = new List<Press>();

        public static InputScript Load(string path)
        {
            return Parse(File.ReadAllLines(path));
        }

        public static InputScript Parse(params string[] lines)
        {
            var script = new InputScript();
            foreach (var raw in lines)
            {
                // Drops everything after '#' and skips lines that are then blank.
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                // A null separator splits on any whitespace, and runs of spaces give no empty
                // fields.
                var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // For example, "2.5 1 Horizontal- 0.5" gives action Horizontal, value -1, time
                // 2.5, player 1, duration 0.5, keyboard.
                string action = f[2].TrimEnd('+', '-');
                if (!Actions.Contains(action))
                    throw new FormatException("unknown action in: " + raw);
                // Duration defaults to 0.1, and the device is keyboard unless the fifth field is
                // exactly "joystick".
                script.Add(float.Parse(f[0], CultureInfo.InvariantCulture), int.Parse(f[1]), action, f[2].EndsWith("-") ? -1f : 1f,
                    f.Length > 3 ? float.Parse(f[3], CultureInfo.InvariantCulture) : 0.1f, f.Length <= 4 || f[4] != "joystick");
            }
            return script;
        }

        public InputScript Add(float time, int player, string action, float value = 1f, float duration = 0.1f, bool keyboard = true)
        {
            _presses.Add(new Press { Time = time, Player = player, Action = action, Value = value, Duration = duration, Keyboard = keyboard });
            return this;
        }

        /// <summary>Sets both players' devices to what the script holds at game time t.</summary>
        public void Feed(float t)
        {
            // Only players 0 and 1 are fed.
            for (int p = 0; p < 2; p++)
                foreach (var action in Actions)
                {
                    // A press is live for t in [Time, Time+Duration); when presses overlap, the
                    // one added last wins.
                    var press = _presses.LastOrDefault(x => x.Player == p && x.Action == action && x.Time <= t && t < x.Time + x.Duration);
                    // With no live press, the action reads 0 from the keyboard.
                    ReInput.SetInput(p, action, press == null ? 0f : press.Value, press == null || press.Keyboard);
                }
        }
    }
}
