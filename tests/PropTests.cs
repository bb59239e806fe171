// Job 1.21: the props the skills send, in battle: their flight, a hit on the rival (and on a teammate), their end and
// clean-up; and the weapon parts the skills use.
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.Fighters;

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

        // The HP each hit takes from the fighter, from now on.
        static List<float> Hits(garterexPawn p)
        {
            var hits = new List<float>();
            p.OnHpChanged += (was, now) => hits.Add(was - now);
            return hits;
        }

        [Fact]
        public void AxeHitsTheRivalOnItsWayOutAndATeammateForHalfOnItsWayBack()
        {
            Fight(4, 7);
            AimRight(-4, 0, 0);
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
            var a = (fuzi.Fuzi.transform.position + P1.Weapon.transform.position) / 2;
            Put(P2, a.x, a.y - 0.5f);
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
            Fight(5, 6);
            var gun = Gunner(-4);
            Hold(0, "Horizontal", 0.5f);
            GameHost.Run(0.6f);
            Put(gun, -4);
            Put(P2, 0);
            GameHost.Run(0.1f);
            var hits = Hits(P2);
            Fill(gun, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(1.5f, () => hits.Contains(10f)));
            Assert.False(gun.CachedPropList[0]);
            Assert.Contains("Explosion", AudioController.Played);
        }

        [Fact]
        public void TaijiOrbsZapTheRivalOrHealTheOwnerNearThemAndBoyHelpsArrowsStickInTheRival()
        {
            Fight(2, 1);
            Put(P1, -2);
            Put(P2, 1);
            var half = P1.Weapon.GetComponent<garterexHalf>();
            var rival = Hits(P2);
            var own = Hits(P1);
            P1.GetDamage(10f, garterexPawn.HurtType.OneShotSmall, Vector2.up, P1.transform.position);
            Fill(P1, 100);
            GameHost.Run(2.5f, () => half.State);
            Hold(0, "Confirm");
            GameHost.Run(2.5f, () => !half.State);
            var yang = P1.CachedPropList[0];
            Hold(0, "Confirm");
            GameHost.Run(2f);
            Assert.True(rival.Count >= 2);
            Assert.All(rival, h => Assert.Equal(3f, h));
            Assert.Equal(new[] { 10f, -3f }, own.Take(2));
            Assert.True(GameHost.Run(4f, () => !yang));

            // BoyHelp's arrows come down from the assist socket at the rival.
            Put(P1, 4);
            Put(P2, 0);
            rival.Clear();
            Assert.True(Ult(P1, 0));
            GameHost.Run(1.6f);
            var arrow = All<garterexProp_Arrow>().First(a => !a.GetComponent<Rigidbody2D>().simulated).transform;
            Assert.NotEmpty(rival);
            Assert.All(rival, h => Assert.Equal(10f, h));
            var body = P2.Presentation.BodyRenderer.transform;
            var at = body.InverseTransformPoint(arrow.position);
            Put(P2, 2);
            GameHost.Frame();
            Assert.True((at - body.InverseTransformPoint(arrow.position)).magnitude < 1e-3f);
            GameHost.Run(4f);
            Assert.False(arrow);
        }

        [Fact]
        public void CoinsGoToTheDiceWeaponThatTouchesThemAndBreakOnAnyOtherAndTheDiceShowsEachFace()
        {
            Fight(1, 2);
            var dice = P1.Weapon.GetComponentInChildren<garterexDiceHead>();
            // Face I..VI turns number 1..6 to the front (towards the camera, -z).
            for (int i = 0; i < 6; i++)
            {
                dice.CurrentState = (garterexDiceHead.State)i;
                GameHost.Frame();
                Assert.Same(dice.Number[i], dice.Number.OrderBy(n => n.position.z).First());
            }
            Put(P1, -3);
            Put(P2, 3);
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(1f, () => All<garterexProp_TongQian>().Length > 0));
            int tq = P1.CurrentTongQian;
            foreach (var weapon in new[] { P2.Weapon, P1.Weapon })
            {
                var coin = All<garterexProp_TongQian>()[0];
                coin.transform.position = weapon.WeaponCollider.bounds.center + Vector3.up * 0.5f;
                coin.GetComponent<Rigidbody2D>().velocity = Vector2.down * 3f;
                GameHost.Run(0.3f);
                Assert.False(coin);
                Assert.Equal(weapon == P1.Weapon ? tq + 1 : tq, P1.CurrentTongQian);
            }
            Assert.Equal(new[] { "TongQianDestroy", "TongQianGet" }, AudioController.Played.Where(k => k == "TongQianDestroy" || k == "TongQianGet"));
        }

        [Fact]
        public void BowDrawsAsItChargesAndMinoBoomPoisonsAndFellsWhoItsParticlesReach()
        {
            Fight(0, 6);
            var bow = P1.Weapon.GetComponentInChildren<garterexBow>();
            Fill(P1, 100);
            Hold(0, "Confirm", 1f);
            GameHost.Run(0.5f);
            Assert.Equal(1.5f * bow.Ratio01, bow.FakeArrow.localScale.y, 4);
            Assert.Equal(Mathf.Lerp(90f, 135f, bow.Ratio01), bow.String0.localEulerAngles.z, 2);

            Put(P2, 0);
            Put(P1, 1.2f);
            var hits = Hits(P1);
            Assert.True(Ult(P2, 1));
            GameHost.Run(0.5f);
            Assert.Equal(new[] { 20f }, hits);
            Assert.True(P1.HasBuff<garterexBuff_PoisonRed>() && !P2.HasBuff<garterexBuff_PoisonRed>());
            Assert.Equal(0f, P1.CurrentSt);
            Assert.True(GameHost.Run(1.1f, () => All<garterexProp_MinoBoom>().Length == 0));
        }
    }
}
