// Starts the game as the engine would (scene "Boot" at build index 0) and runs it at a fixed step of 60 frames a
// second of game time, feeding both players' devices from an input script. play/ and the tests start it alike.
using System;
using UnityEngine;

namespace Play
{
    public static class GameHost
    {
        public const float Step = 1f / 60f;

        static InputScript s_Input;

        public static void Start(InputScript input = null, int seed = 1)
        {
            EngineHost.Reset(seed);
            s_Input = input;
            Assets.Build();
            EngineHost.SceneLoader = index => EngineHost.LoadScene(SceneBuilder.Build);
            EngineHost.LoadScene(SceneBuilder.Build);
        }

        public static void Frame()
        {
            s_Input?.Feed(EngineHost.GameTime + Step);
            EngineHost.RunFrame(Step);
        }

        /// <summary>Runs frames for the given game time, or until the condition holds or the game quits.</summary>
        public static bool Run(float seconds, Func<bool> until = null)
        {
            float end = EngineHost.GameTime + seconds - Step / 2;
            while (EngineHost.GameTime < end && !EngineHost.QuitRequested)
            {
                Frame();
                if (until != null && until())
                    return true;
            }
            return false;
        }
    }
}
