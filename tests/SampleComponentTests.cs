/*
 * Each test starts the game, puts one sample component on a fresh GameObject, and drives it with
 * game time and with keys set through Input.SetKey, then reads the resulting transform,
 * Rigidbody2D velocity or trail state.
 */
using JulienFoucher;
using Play;
using UnityEngine;
using Xunit;
using static Tests.GameFlow;

namespace Tests
{
    // The sample components: each added to an object of the running game, as a demo scene holds them.
    public class SampleComponentTests
    {
        [Fact]
        public void MoveItemMovesByItsSpeedEachFrame()
        {
            Started();
            var go = new GameObject("Sample");
            go.AddComponent<MoveItem>().m_Speed = new Vector2(2, -1);
            GameHost.Run(1f);
            // At (2, -1) units a second, 1 s of frames leaves the object at about (2, -1).
            Assert.Equal(2f, go.transform.position.x, 2);
            Assert.Equal(-1f, go.transform.position.y, 2);
        }

        [Fact]
        public void RotateTurnsOnTheGeneralClock()
        {
            Started();
            var go = new GameObject("Sample");
            go.AddComponent<Rotate>().m_RotationSpeed = new Vector3(0, 0, 90);
            GameHost.Run(0.5f);
            // At 90° a second, 0.5 s turns the object 45°; once GamePlay's valve is 0 the angle
            // stays at 45.
            Assert.Equal(45f, go.transform.eulerAngles.z, 0);
            TimeScaleTree.Instance.GamePlay.ValveScale01 = 0;
            GameHost.Run(0.5f);
            Assert.Equal(45f, go.transform.eulerAngles.z, 0);
        }

        [Fact]
        public void CharacterControllerPushesWithTheArrowsUpToItsCap()
        {
            Started();
            var go = new GameObject("Sample");
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            var controller = go.AddComponent<SimpleCharacterControler2D>();
            controller.m_Force = 60;
            controller.m_MaxVelocityToBoost = 6;
            var body = go.GetComponent<Rigidbody2D>();
            // Adding the controller already sets the body's velocity to (5, 5).
            Assert.Equal(new Vector2(5, 5), body.velocity);
            Input.SetKey(KeyCode.RightArrow, true);
            GameHost.Run(0.5f);
            Input.SetKey(KeyCode.RightArrow, false);
            float capped = body.velocity.x;
            // Pushing stops once x speed passes m_MaxVelocityToBoost, 6, so after 0.5 s x sits
            // just above 6 rather than still growing.
            Assert.InRange(capped, 6f, 8f);
            Input.SetKey(KeyCode.LeftArrow, true);
            GameHost.Frame();
            Input.SetKey(KeyCode.LeftArrow, false);
            Assert.True(body.velocity.x < capped);
        }

        [Fact]
        public void TrailKeysTurnTheTrailOnAndOff()
        {
            Started();
            var go = new GameObject("Sample");
            var toggle = go.AddComponent<EnableTrailOnKeyDown>();
            toggle.m_Trail = go.AddComponent<SpriteTrail>();
            // Space turns the trail on and Escape turns it off, each within one frame.
            Input.SetKey(KeyCode.Space, true);
            GameHost.Frame();
            Assert.True(toggle.m_Trail.IsEffectEnabled());
            Input.SetKey(KeyCode.Space, false);
            Input.SetKey(KeyCode.Escape, true);
            GameHost.Frame();
            Input.SetKey(KeyCode.Escape, false);
            Assert.False(toggle.m_Trail.IsEffectEnabled());
        }

        [Fact]
        public void ChangeSceneLoadsTheSceneByName()
        {
            Started();
            var go = new GameObject("Sample");
            var oldGame = garterexGame.Instance;
            go.AddComponent<ChangeScene>().GoToScene("Boot");
            // The load takes two frames; after that the old game object compares false.
            GameHost.Frame();
            GameHost.Frame();
            Assert.False(oldGame);
            Assert.True(garterexGame.Instance.IsInMenuState());
            // Asking for an unknown scene logs an error that names the scene.
            garterexGame.Instance.gameObject.AddComponent<ChangeScene>().GoToScene("Missing");
            GameHost.Frame();
            Assert.Contains(EngineHost.Errors, e => e.Contains("Missing"));
        }
    }
}
