// The props the skills send, in battle: their flight, a hit on the rival (and on a teammate), their end and
// clean-up. The Taiji orbs, the coins, the bow's draw and arrows and the MinoBoom are shown with their skills.
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.Fighters;
using static Tests.GameFlow;

namespace Tests
{
    public class PropTests
    {
        // Both fighters, apart, turn their weapons to point right (the stick), then stand at x1 and x2.
        static void AimRight(float x1, float x2, float y = -3.5f)
        {
            Put(P1, -5);
            Put(P2, 5);
            Hold(0, "Horizontal", 0.5f);
            Hold(1, "Horizontal", 0.5f);
            GameHost.Run(0.6f);
            Put(P1, x1, y);
            Put(P2, x2, y);
        }

        [Fact]
        public void AxeHitsTheRivalOnItsWayOutAndATeammateForHalfOnItsWayBack()
        {
            // Thrown level by the woodcutter standing on the ground.
            Fight(4, 7);
            AimRight(-4, 0);
            var fuzi = (garterexSkill_Fuzi)P1.Skill0;
            var hits = Hits(P2);
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(1f, () => fuzi.Fuzi && fuzi.Fuzi.CurrentState == garterexProp_Fuzi.State.Idle));
            GameHost.Run(0.05f);
            Assert.Equal(10f, hits[0]);
            Assert.Contains("ExplosionIce(Clone)", All<a3EffectObject>().Select(e => e.name));
            // Called back, it passes through P2, now a teammate, on its way to the weapon.
            P2.Team = P1.Team;
            var midway = (fuzi.Fuzi.transform.position + P1.Weapon.transform.position) / 2;
            Put(P2, midway.x, midway.y - 0.5f);
            hits.Clear();
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(3f, () => !fuzi.Fuzi));
            Assert.NotEmpty(hits);
            Assert.All(hits, h => Assert.Equal(5f, h));
        }

        [Fact]
        public void LightningHurtsAndStunsTheRivalItTouchesForASecondAndATeammateForHalf()
        {
            Fight(4, 7);
            AimRight(0.15f, -3);
            float hp = P1.CurrentHp;
            Fill(P2, 100);
            Hold(1, "Confirm");
            GameHost.Run(0.5f);
            Assert.True(P1.HasBuff<garterexBuff_Shock>() && P1.HasBuff<garterexBuff_IgnoreInput>() && P1.HasBuff<garterexBuff_FixSpeed>());
            GameHost.Run(1.2f);
            Assert.InRange(hp - P1.CurrentHp, 9.5f, 10.5f);
            Assert.Empty(All<garterexProp_Lightning>());
            P1.Team = P2.Team;
            hp = P1.CurrentHp;
            Hold(1, "Confirm");
            GameHost.Run(1.5f);
            Assert.InRange(hp - P1.CurrentHp, 4.5f, 5.5f);
        }

        [Fact]
        public void GunnersBallFliesThroughItsGunAndEndsOnTheRivalWithItsDamage()
        {
            Fight(8, 6);
            Hold(0, "Horizontal", 0.5f);
            GameHost.Run(0.6f);
            Put(P1, -4);
            Put(P2, 0);
            GameHost.Run(0.1f);
            var hits = Hits(P2);
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(1.5f, () => hits.Contains(10f)));
            Assert.False(P1.CachedPropList[0]);
            Assert.Contains("Explosion", AudioController.Played);
            // A ball that meets the rival's head and body in one step ends once, with one hit.
            hits.Clear();
            int booms = AudioController.Played.Count(k => k == "Explosion");
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(0.5f, () => All<garterexProp_Projectile>().Length == 1));
            Bounds body = P2.Presentation.BodyRenderer.bounds, head = P2.Presentation.HeadRenderer.bounds;
            All<garterexProp_Projectile>()[0].transform.position = new Vector3(body.center.x, (body.max.y + head.min.y) / 2, 0);
            GameHost.Run(0.2f);
            Assert.Equal(new[] { 10f }, hits);
            Assert.Equal(booms + 1, AudioController.Played.Count(k => k == "Explosion"));
        }
    }
}
