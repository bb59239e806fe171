// GameFlow.ToSelect(item, device) boots, presses through the menu (item 0 single, 1 two, 2 watch) and waits until
// Select binds input; GameFlow.Press(player, "Up", "Confirm", ...) presses actions one after another.
using Play;
using UnityEngine;

namespace Tests
{
    public static class GameFlow
    {
        static InputScript s_Input;

        public static garterexSelector P1 => garterexGame.Instance.SelectView.P1Select.GetComponent<garterexSelector>();
        public static garterexSelector P2 => garterexGame.Instance.SelectView.P2Select.GetComponent<garterexSelector>();

        public static void ToSelect(int item, int device = 0)
        {
            GameHost.Start(s_Input = new InputScript());
            GameHost.Run(6f);
            Press(device, "Confirm");
            for (int i = 0; i < item; i++)
                Press(device, "Down");
            Press(device, "Confirm");
            GameHost.Run(4f, () => P1.Inited || P2.Inited);
            GameHost.Frame();
        }

        // ToBattle() picks in Two mode (P1 fighters 0 and 1, P2 fighters 2 and 1) and runs into Battle until the
        // fighters have come in; Script takes more presses.
        public static InputScript Script => s_Input;

        public static void ToBattle()
        {
            ToSelect(1);
            Press(0, "Confirm", "Confirm");
            Press(1, "Left", "Confirm", "Left", "Confirm");
            GameHost.Run(5f, () => garterexGame.Instance.IsInBattleState());
            GameHost.Run(1f);
        }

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
    }
}
