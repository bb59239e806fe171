/*
 * Checks the game's time-scale tree: a clock's scale is the product of its valves, shutting the
 * GamePlay valve stops the General, Moment and SlowMotion clocks but not Pause, and a
 * WaitForSeconds on a halved clock takes twice as long in game time. Probe records the game time
 * at which each wait ends.
 */
using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The time-scale tree the scene builds with the game's own SetupAllNode.
    public class TimeScaleTests
    {
        [Fact]
        public void EachClockIsTheProductOfItsValvesAndPausingGamePlayStopsItsClocks()
        {
            GameHost.Start();
            GameHost.Frame();
            var tree = TimeScaleTree.Instance;
            tree.GamePlay.ValveScale01 = 0.5f;
            tree.General.ValveScale01 = 0.5f;
            // General sits under both halved valves, 0.5 * 0.5 = 0.25; Moment only under GamePlay,
            // 0.5.
            Assert.Equal(0.25f, TimeScaleTree.GeneralScale, 5);
            Assert.Equal(0.5f, TimeScaleTree.MomentScale, 5);
            tree.GamePlay.ValveScale01 = 0f;
            Assert.Equal(0f, TimeScaleTree.GeneralScale + TimeScaleTree.MomentScale + TimeScaleTree.SlowMotionScale);
            // Pause does not hang under GamePlay, so it keeps running at 1.
            Assert.Equal(1f, TimeScaleTree.PauseScale);
            float before = TimeScaleTree.GeneralTimeSinceLoad;
            GameHost.Run(0.5f);
            // With GamePlay at 0, half a second of game time adds nothing to General time since
            // load.
            Assert.Equal(before, TimeScaleTree.GeneralTimeSinceLoad);
        }

        [Fact]
        public void WaitForSecondsStretchesWithItsClock()
        {
            GameHost.Start();
            GameHost.Frame();
            TimeScaleTree.Instance.General.ValveScale01 = 0.5f;
            var wait = TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
            var done = TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.Pause);
            float start = EngineHost.GameTime;
            var probe = new GameObject("Probe").AddComponent<Probe>();
            probe.Watch(wait, done);
            GameHost.Run(3f, () => probe.GeneralDoneAt > 0);
            Assert.Equal(1f, probe.PauseDoneAt - start, 1);
            // The Pause wait ends after 1 s; the General wait at 0.5 takes 1 / 0.5 = 2 s; both are
            // checked to one decimal.
            Assert.Equal(2f, probe.GeneralDoneAt - start, 1);
        }

        class Probe : MonoBehaviour
        {
            public float GeneralDoneAt, PauseDoneAt;

            public void Watch(Coroutine general, Coroutine pause)
            {
                StartCoroutine(Wait(general, t => GeneralDoneAt = t));
                StartCoroutine(Wait(pause, t => PauseDoneAt = t));
            }

            static System.Collections.IEnumerator Wait(Coroutine c, System.Action<float> done)
            {
                // Yielding a Coroutine waits until it has finished, so done gets the game time at
                // which it ended.
                yield return c;
                done(EngineHost.GameTime);
            }
        }
    }
}
