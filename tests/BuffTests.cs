// Buffs taken from the pool (garterexBuffManager.GetBuff) and given to a fighter in battle (garterexPawn.GetBuff):
// the merge rules, each buff's effect while it lasts, its clean-up and its return to the pool. The skills' own buffs are
// shown with their skills.
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.Fighters;
using static Tests.GameFlow;
using Pool = garterexBuffManager;

namespace Tests
{
    public class BuffTests
    {
        static T Give<T>(garterexPawn p, float life, System.Action<T> set = null) where T : garterexBuff, new()
        {
            var buff = Pool.GetBuff<T>(life);
            set?.Invoke(buff);
            p.GetBuff(buff);
            return buff;
        }

        // The names of the fighter's playing effects (pooled ones are inactive).
        static string[] Playing(garterexPawn p) => Effects(p)
            .Where(e => e.gameObject.activeInHierarchy && e.ParticleSystem.isPlaying).Select(e => e.name).ToArray();

        [Fact]
        public void ANewBuffReplacesTheOldRenewsItsTimeOrIsDiscardedAndMergedBuffsGoBackToThePool()
        {
            Fight(5, 6);
            // ReplaceOld: the old buff ends and goes back; the new one acts.
            var stop = Give<garterexBuff_FixSpeed>(P1, 1f);
            Give<garterexBuff_FixSpeed>(P1, 1f, b => { b.FixDirection = Vector2.right; b.FixSpeed = 3f; });
            Assert.Equal(new Vector2(3f, 0f), P1.Rigidbody.velocity);
            Assert.Same(stop, Pool.GetBuff<garterexBuff_FixSpeed>(1f));
            // Hitback takes FixSpeed off and keeps it out while it lasts.
            Give<garterexBuff_Hitback>(P1, 0.5f, b => b.Velocity = new Vector2(-2f, 5f));
            Assert.False(P1.HasBuff<garterexBuff_FixSpeed>());
            Assert.Equal(new Vector2(-2f, 5f), P1.Rigidbody.velocity);
            Give<garterexBuff_FixSpeed>(P1, 1f);
            Assert.False(P1.HasBuff<garterexBuff_FixSpeed>());

            // AddLifeTime2Old: the old buff keeps going, its time renewed to the new one's.
            var shock = Give<garterexBuff_Shock>(P1, 1f);
            var more = Give<garterexBuff_Shock>(P1, 0.5f);
            Assert.Equal(0.5f, shock.Timer);
            Assert.Same(more, Pool.GetBuff<garterexBuff_Shock>(1f));

            // DiscardSelf: a second born effect while one is on goes straight back.
            P1.ShowBornEffect(1f);
            P1.ShowBornEffect(1f);
            Assert.True(Pooled<garterexBuff_BornEffect>() && P1.HasBuff<garterexBuff_BornEffect>());
        }

        [Fact]
        public void BornEffectHidesTheFighterAndHoldsOffHitsAndInputThenBringsItBack()
        {
            Fight(5, 6);
            P1.ShowBornEffect(1f);
            GameHost.Run(0.5f);
            Assert.Equal(-999f, P1.Presentation.transform.localPosition.y);
            Assert.Equal(Vector3.zero, P1.Weapon.transform.localScale);
            Assert.False(P1.Rigidbody.simulated || P1.ReceiveInput || P1.AllCollider[0].gameObject.activeSelf);
            Assert.True(P1.NoHit && P1.NoHurt);
            GameHost.Run(1.1f);
            Assert.Equal(Vector3.zero, P1.Presentation.transform.localPosition);
            Assert.Equal(Vector3.one, P1.Weapon.transform.localScale);
            Assert.True(P1.Rigidbody.simulated && P1.ReceiveInput && P1.AllCollider[0].gameObject.activeSelf);
            Assert.False(P1.NoHit || P1.NoHurt);
            Assert.True(Pooled<garterexBuff_BornEffect>() && Pooled<garterexBuff_IgnoreInput>());
        }

        [Fact]
        public void DamagePoisonShockAndIgnoreBigHurtActWhileTheyLastAndClearUp()
        {
            Fight(5, 6);
            float hp = P2.CurrentHp;
            Give<garterexBuff_Damage>(P2, 1f, b => { b.AwakeDamage = 5f; b.DamagePerSecond = 10f; });
            Give<garterexBuff_PoisonGreen>(P2, 1f);
            Give<garterexBuff_PoisonRed>(P2, 1f);
            Give<garterexBuff_Shock>(P2, 1f);
            Give<garterexBuff_IgnoreBigHurt>(P1, 1f);
            GameHost.Run(0.5f);
            Assert.True(P1.NoHurt);
            Assert.Equal(new[] { "PoisonGreen", "PoisonRed", "Shock" }, Playing(P2).Where(n => n.StartsWith("P") || n.StartsWith("S")).Select(n => n.Replace("(Clone)", "")).OrderBy(n => n));
            Assert.Contains("Shock", AudioController.Played);
            GameHost.Run(1f);
            Assert.Equal(hp - 15f, P2.CurrentHp, 0);
            Assert.False(P1.NoHurt);
            Assert.DoesNotContain(Playing(P2), n => n.StartsWith("Poison") || n.StartsWith("Shock"));
            Assert.True(Pooled<garterexBuff_Damage>() && Pooled<garterexBuff_PoisonRed>() && Pooled<garterexBuff_IgnoreBigHurt>());
        }
    }
}
