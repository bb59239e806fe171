// The helpers the tests share: starting the game, pressing through the menu and select into battle, and handling the
// fighters there.
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class GameFlow
    {
        static InputScript s_Input;

        // Each side's select cursor.
        public static garterexSelector Sel1 => garterexGame.Instance.SelectView.P1Select.GetComponent<garterexSelector>();
        public static garterexSelector Sel2 => garterexGame.Instance.SelectView.P2Select.GetComponent<garterexSelector>();
        // Each side's fighter in play.
        public static garterexPawn P1 => garterexHudTimer.Instance.P1Pawn;
        public static garterexPawn P2 => garterexHudTimer.Instance.P2Pawn;
        // General time's valve: below 1 while a moment slows the battle.
        public static float Valve => TimeScaleTree.Instance.General.ValveScale01;
        // The input script Boot gave the game; tests add presses to it.
        public static InputScript Script => s_Input;

        // Starts the game without input and runs its first frame.
        public static void Started()
        {
            GameHost.Start();
            GameHost.Frame();
        }

        // Starts the game on an empty input script (PlayerPrefs in the given file; none: nothing saved) past the splash.
        public static void Boot(string prefs = null)
        {
            PlayerPrefs.FilePath = prefs;
            GameHost.Start(s_Input = new InputScript());
            GameHost.Run(6f);
        }

        // Boots and presses through the menu (item 0 single, 1 two, 2 watch) until Select binds input.
        public static void ToSelect(int item, int device = 0)
        {
            Boot();
            Press(device, "Confirm");
            for (int i = 0; i < item; i++)
                Press(device, "Down");
            Press(device, "Confirm");
            GameHost.Run(4f, () => Sel1.Inited || Sel2.Inited);
            GameHost.Frame();
        }

        // Two mode, P1 fighters 0 and 1, P2 fighters 2 and 1, until the fighters have come in.
        public static void ToBattle() => Fight(new[] { "Confirm", "Confirm" }, new[] { "Left", "Confirm", "Left", "Confirm" });

        // Two mode: P1 picks fighter a, P2 fighter b (each then the next), into battle; the buff pool is listed.
        public static void Fight(int a, int b)
        {
            Fight(Pick(a, 0), Pick(b, 3));
            garterexBuffManager.Instance.ShowDebugLog = true;
        }

        // Two mode with each side's select presses, until the fighters have come in.
        static void Fight(string[] p1, string[] p2)
        {
            ToSelect(1);
            Press(0, p1);
            Press(1, p2);
            GameHost.Run(5f, () => garterexGame.Instance.IsInBattleState());
            GameHost.Run(1f);
        }

        // The presses that take a cursor from button `from` to fighter i and pick it and the next; after 7 and 8 the cursor
        // moves on to 8 and the locked 9, and the second pick is the one above.
        static string[] Pick(int i, int from) => Enumerable.Repeat(i % 4 > from ? "Right" : "Left", System.Math.Abs(i % 4 - from))
            .Concat(Enumerable.Repeat("Down", i / 4))
            .Concat(i >= 7 ? new[] { "Confirm", "Up", "Confirm" } : new[] { "Confirm", "Confirm" }).ToArray();

        // Each press lasts 0.1 s and the next follows 0.2 s later; Up, Down, Left and Right are the axes.
        public static void Press(int player, params string[] actions)
        {
            foreach (var a in actions)
            {
                string axis = a == "Up" || a == "Down" ? "Vertical" : a == "Left" || a == "Right" ? "Horizontal" : a;
                s_Input.Add(EngineHost.GameTime, player, axis, a == "Down" || a == "Left" ? -1f : 1f);
                GameHost.Run(0.2f);
            }
        }

        // The path of play/<name>, looked for upward from the tests' folder.
        public static string PlayFile(string name)
        {
            var dir = System.AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "play", name)))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "play", name);
        }

        // The game's damage call, from below the fighter.
        public static void Hit(garterexPawn pawn, float damage, garterexPawn.HurtType type = garterexPawn.HurtType.OneShotSmall)
        {
            pawn.GetDamage(damage, type, Vector2.up, pawn.transform.position);
        }

        // The fighter and its weapon at (x, y), at rest or at velocity; an angle turns the weapon, with no input held.
        public static void Put(garterexPawn p, float x, float y = -3.5f, float? angle = null, Vector2 velocity = default)
        {
            var offset = p.Weapon.transform.position - p.transform.position;
            p.Warp(new Vector3(x, y, 0));
            p.Weapon.transform.position = p.transform.position + offset;
            if (angle != null)
            {
                p.SetInput(0, Vector2.zero, false, false, false, false);
                p.Weapon.transform.rotation = Quaternion.Euler(0, 0, angle.Value);
            }
            p.Rigidbody.velocity = p.Weapon.Rigidbody.velocity = velocity;
            p.Weapon.Rigidbody.angularVelocity = 0;
        }

        // The fighter's effect objects (pooled ones too) whose names start with name.
        public static a3EffectObject[] Effects(garterexPawn p, string name = "") =>
            p.GetComponentsInChildren<a3EffectObject>(true).Where(e => e.name.StartsWith(name)).ToArray();
    }
}
