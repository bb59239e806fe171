// Each fighter's skills from its buttons in a Two-mode battle (device 0 plays P1, device 1 P2; Confirm is
// Skill0, Cancel Skill1), with the cost types, the cooldown and the Ult event they pass through, and the props
// and weapon parts some of them use.
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.Fighters;
using static Tests.GameFlow;

namespace Tests
{
    // What the skill, buff and prop tests do to the fighters in battle: buttons, bars, hits and the buff pool.
    public static class Fighters
    {
        // A press is read by the next frame's fixed step; every sixth frame has none (60 frames, 50 steps a second) and
        // would drop its one-frame Down, so the press waits a frame then.
        public static void Hold(int player, string action, float seconds = 0.1f)
        {
            // GameTime times 60, rounded, is the frame number; at 0.25 s it is frame 15, 15 % 6 =
            // 3, and the press goes in now; at about 0.183 s it is frame 11, 11 % 6 = 5, so one
            // frame passes first.
            if (Mathf.RoundToInt(EngineHost.GameTime * 60) % 6 == 5)
                GameHost.Frame();
            // Adds the action at full value 1 for the given number of seconds, starting at the
            // current game time.
            Script.Add(EngineHost.GameTime, player, action, 1f, seconds);
        }

        // Brings the fighter's MP and ult to these values as the game changes them.
        public static void Fill(garterexPawn p, float mp, float ult = 0)
        {
            // Passes the difference rather than the target value; with 30 MP and a target of 100
            // it calls ChangeMp(70).
            p.ChangeMp(mp - p.CurrentMp);
            p.ChangeUlt(ult - p.CurrentUlt);
        }

        // Fills the fighter's ult and presses Cancel; true once Skill1 has acted.
        public static bool Ult(garterexPawn p, int player)
        {
            bool acted = false;
            // The handler is attached before the ult is filled so no activation is missed; it is
            // never removed and stays on the pawn.
            p.OnSkill1Activated += _ => acted = true;
            p.ChangeUlt(p.MaxUlt);
            Hold(player, "Cancel");
            // False when Skill1 has not acted within 3 s of the press.
            return GameHost.Run(3f, () => acted);
        }

        // The HP each hit takes from the fighter, from now on.
        public static List<float> Hits(garterexPawn p)
        {
            var hits = new List<float>();
            // was - now is positive for damage and negative for healing; only changes made after
            // this call are recorded.
            p.OnHpChanged += (was, now) => hits.Add(was - now);
            return hits;
        }

        /// <summary>
        /// After one frame, true when the buff manager's DebugLogList holds the buff type's name;
        /// tests call it after a buff has ended.
        /// </summary>
        public static bool Pooled<T>() where T : garterexBuff
        {
            GameHost.Frame();
            return garterexBuffManager.Instance.DebugLogList.Contains(typeof(T).Name);
        }

        public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    }

    public class SkillTests
    {
        [Fact]
        public void SkillsScriptMakesTheMonkeyJumpAndTheThunderGodSendLightningInBattle()
        {
            GameHost.Start(InputScript.Load(PlayFile("skills.txt")));
            // At 20.9 s into the script the fighters are 5 and 7 and no Jump has played yet; the
            // next 0.2 s holds the first jump.
            GameHost.Run(20.9f);
            Assert.Equal((5, 7), (P1.Id, P2.Id));
            Assert.DoesNotContain("Jump", AudioController.Played);
            GameHost.Run(0.2f);
            Assert.Contains("Jump", AudioController.Played);
            Assert.IsType<garterexProp_Lightning>(P2.CachedPropList.Single());
            GameHost.Run(6f);
            Assert.Equal(2, AudioController.Played.Count(k => k == "Jump"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void JumpIsAOnceSkillPayingItsLevelsTierOnThePressAndCreateAiPawnSummonsTheNpc()
        {
            Fight(5, 6);
            int fired = 0;
            float mp = 0;
            Vector2 before = default, after = default;
            P1.OnSkill0Activated += p => { fired++; mp = p.CurrentMp; after = p.Rigidbody.velocity; };
            Fill(P1, 49);
            Hold(0, "Confirm");
            GameHost.Run(0.3f);
            // 49 MP is below the jump's cost, so the press does nothing.
            Assert.Equal(0, fired);
            Fill(P1, 100);
            Hold(0, "Confirm", 0.5f);
            // before is sampled on every step until the skill fires, so it holds the velocity from
            // just before the jump.
            GameHost.Run(0.6f, () => { if (fired == 0) before = P1.Rigidbody.velocity; return false; });
            // Firing from 100 MP leaves 50, so the cost is paid once, on the press.
            Assert.Equal((1, 50f), (fired, mp));
            // x keeps 80 % and y becomes 6, plus a tenth of any upward speed: before (2, -1) gives
            // (1.6, 6); before (2, 3) gives (1.6, 6.3).
            Assert.Equal(new Vector2(before.x * 0.8f, before.y < 0 ? 6f : 6f + before.y * 0.1f), after);

            Fill(P1, 0, 98);
            Hold(0, "Cancel");
            GameHost.Run(0.3f);
            // An ult bar of 98 is short of full, so Cancel leaves the bar as it was and Valve
            // stays at 1.
            Assert.True(P1.CurrentUlt >= 98f && Valve == 1f);
            Assert.True(Ult(P1, 0));
            Assert.True(GameHost.Run(1.1f, () => P1.CachedSummonPawn.Count == 1));
            var kid = P1.CachedSummonPawn[0];
            Assert.Equal(Assets.NpcPawns[0].Pawn.name + "(Clone)", kid.name);
            // The summon starts on P1's assist socket moving at 9 along x.
            Assert.Equal((9f, garterexGame.Instance.BattleView.P1AssistSocket.position), (kid.Rigidbody.velocity.x, kid.transform.position));
            Assert.Equal((25f, 5f, 999999f, 5f), (kid.CurrentHp, kid.CurrentMp, kid.CurrentSt, kid.MpTiers.Sum()));
            // The single LagAi inputer in the scene drives the summon.
            Assert.Same(kid, All<garterexPawnInputer_LagAi>().Single().Pawn);
            // A summon that dies before its owner stays dead when the owner dies.
            GameHost.Run(1f);
            Hit(kid, 100f);
            GameHost.Run(0.5f);
            Hit(P1, 1000f);
            GameHost.Run(0.5f);
            Assert.Equal((false, 0f), (kid.Alive, kid.CurrentHp));
        }

        [Fact]
        public void RisingIsKeptUpWhileHeldFromTheThresholdAndKeepNeedsFiveMp()
        {
            Fight(6, 6);
            int fired = 0;
            float mp = 0;
            P1.OnSkill0Activated += p => { if (fired++ == 0) mp = p.CurrentMp; };
            Fill(P1, 40);
            Hold(0, "Confirm");
            GameHost.Run(0.2f);
            Assert.Equal(0, fired);
            // KeepWithThreshold: from tier 0, each held step the cooldown (0.1 s) allows, taking nothing itself. P2's
            // angel wears skin 1, and so do its wings.
            Fill(P1, 100);
            Fill(P2, 100);
            P1.Warp(new Vector3(-2, 3, 0));
            Hold(0, "Confirm", 0.5f);
            Hold(1, "Confirm", 0.5f);
            GameHost.Run(0.4f);
            var wings = P1.Presentation.BodyRenderer.transform.Find("Wings(Clone)");
            // While held, the Rising buff, the MP recovery pause and the wings object all exist
            // together.
            Assert.True(P1.HasBuff<garterexBuff_Rising>() && P1.PauseMpRecovery && wings);
            Assert.InRange(P1.Rigidbody.velocity.y, -1.5f, 0f);
            Assert.Equal(new Color(1f, 0.5f, 0.5f), P2.Presentation.BodyRenderer.GetComponentsInChildren<SpriteRenderer>()[1].color);
            GameHost.Run(0.15f);
            // Five activations in about 0.55 s of hold at a 0.1 s cooldown; the first saw 100 MP,
            // so activation itself takes none.
            Assert.Equal((5, 100f), (fired, mp));
            // The 10 MP drop comes while the buff is kept up.
            Assert.Equal(90f, P1.CurrentMp, 0);
            // The wings object is destroyed when the buff ends, so it compares as false.
            Assert.False(P1.HasBuff<garterexBuff_Rising>() || P1.PauseMpRecovery || wings);
            Assert.True(Pooled<garterexBuff_Rising>());
            // Keep: from 5 MP.
            P1.Skill0.CurrentCostType = garterexSkill.CostType.Keep;
            Fill(P1, 3);
            Hold(0, "Confirm");
            GameHost.Run(0.2f);
            // 3 MP is below Keep's 5, so the count stays at 5; filling to 5 lets it fire once
            // more.
            Assert.Equal(5, fired);
            Fill(P1, 5);
            Hold(0, "Confirm");
            GameHost.Run(0.2f);
            Assert.Equal(6, fired);

        }

        [Fact]
        public void BowAdvanceGoesThroughTheUltEventThenTheBowDrawsAsItChargesAndFiresItsArrowsInAFanAndMinoBoomPoisonsAndFellsWhoItsParticlesReach()
        {
            Fight(0, 6);
            bool acted = false;
            P1.OnSkill1Activated += _ => acted = true;
            var bow = P1.Weapon.GetComponentInChildren<garterexBow>();
            Fill(P1, 100, 100);
            Hold(0, "Cancel");
            // Valve falls to 0 within 0.2 s of the press; Skill1 has not acted and the moment text
            // shows first.
            Assert.True(GameHost.Run(0.2f, () => Valve == 0f));
            GameHost.Frame();
            Assert.Equal((1f, false, false), (P1.CurrentUlt, acted, P1.HasBuff<garterexBuff_BowAdvance>()));
            Assert.True(garterexMomentEffectController.Instance.TextGo.activeSelf);
            Assert.True(GameHost.Run(3f, () => acted));
            Assert.True(P1.HasBuff<garterexBuff_BowAdvance>());
            Assert.All(bow.AdvanceObjArr, o => Assert.True(o.gameObject.activeSelf));
            // Bow: held, the draw charges at 1/s up to 1, drawing the string and the arrow; on release the arrows leave
            // at 10..30 by the draw.
            Hold(0, "Confirm", 0.5f);
            GameHost.Run(0.3f);
            Assert.True(P1.HasBuff<garterexBuff_Bow>());
            // After 0.3 s held the draw is between 0.2 and 0.3.
            Assert.InRange(bow.Ratio01, 0.2f, 0.3f);
            // The fake arrow's y scale is 1.5 times the draw and the string turns from 90 toward
            // 135 degrees; at a draw of 0.25 that is 0.375 and 101.25.
            Assert.Equal(1.5f * bow.Ratio01, bow.FakeArrow.localScale.y, 4);
            Assert.Equal(Mathf.Lerp(90f, 135f, bow.Ratio01), bow.String0.localEulerAngles.z, 2);
            Assert.Empty(All<garterexProp_Arrow>());
            GameHost.Run(0.3f);
            var arrows = All<garterexProp_Arrow>().Select(a => a.GetComponent<Rigidbody2D>().velocity).ToArray();
            // Angles are measured from the weapon's right and sorted, so angles[2] is the middle
            // arrow.
            var angles = arrows.Select(v => Vector2.SignedAngle(P1.Weapon.transform.right, v)).OrderBy(a => a).ToArray();
            Assert.Equal(5, arrows.Length);
            for (int i = 0; i < 5; i++)
                Assert.InRange(angles[i] - angles[2], i * 10 - 21.5f, i * 10 - 18.5f);
            // Released after about 0.5 s of draw, 10 + 0.5 * 20 gives a speed near 20.
            Assert.All(arrows, v => Assert.InRange(v.magnitude, 19f, 21f));
            Assert.True(Pooled<garterexBuff_Bow>());
            GameHost.Run(10f);
            // Ten seconds on, the advance objects are hidden again and the BowAdvance buff is
            // pooled.
            Assert.All(bow.AdvanceObjArr, o => Assert.False(o.gameObject.activeSelf));
            Assert.True(Pooled<garterexBuff_BowAdvance>());

            // P2's MinoBoom.
            Put(P2, 0);
            Put(P1, 1.2f);
            var hits = Hits(P1);
            Assert.True(Ult(P2, 1));
            GameHost.Run(0.5f);
            // P1, 1.2 from P2, takes one hit of 20 in the half second after the boom.
            Assert.Equal(new[] { 20f }, hits);
            // The poison lands only on the rival, never on the fighter that booms.
            Assert.True(P1.HasBuff<garterexBuff_PoisonRed>() && !P2.HasBuff<garterexBuff_PoisonRed>());
            Assert.Equal(0f, P1.CurrentSt);
            Assert.True(GameHost.Run(1.1f, () => All<garterexProp_MinoBoom>().Length == 0));
        }

        [Fact]
        public void DiceGachaRollsTheDiceFaceAndDropsAsManyCoinsThatGoToTheDiceWeaponOrBreakOnAnyOtherAndQkyzFiresCoinsWhileThereAreAny()
        {
            Fight(1, 2);
            var dice = P1.Weapon.GetComponentInChildren<garterexDiceHead>();
            int Count(string key) => AudioController.Played.Count(k => k == key);
            // Face I..VI turns number 1..6 to the front (towards the camera, -z).
            for (int i = 0; i < 6; i++)
            {
                dice.CurrentState = (garterexDiceHead.State)i;
                GameHost.Frame();
                // The number nearest the camera has the smallest z, so it is the one turned to the
                // front.
                Assert.Same(dice.Number[i], dice.Number.OrderBy(n => n.position.z).First());
            }
            Put(P1, -3);
            Put(P2, 3);
            // Two frames on, the seeded roll gives three coins; the weapon checks below need two.
            GameHost.Frame();
            GameHost.Frame();
            Fill(P1, 50);
            Hold(0, "Confirm");
            float pressed = EngineHost.GameTime;
            Assert.True(GameHost.Run(0.2f, () => P1.HasBuff<garterexBuff_DiceGacha>()));
            int count = (int)dice.CurrentState + 1;
            // Each coin takes 0.3 s and the buff 0.5 s more; three coins give an end 1.4 s after
            // the buff starts.
            float end = EngineHost.GameTime + 0.3f * count + 0.5f;
            // The first coin onto P2's weapon breaks, the next onto P1's goes to P1.
            Assert.True(GameHost.Run(pressed + 1f - EngineHost.GameTime, () => All<garterexProp_TongQian>().Length > 0));
            int tq = P1.CurrentTongQian;
            foreach (var weapon in new[] { P2.Weapon, P1.Weapon })
            {
                var coin = All<garterexProp_TongQian>()[0];
                // The coin is put half a unit above the weapon collider's centre and sent down at
                // 3 so it lands on that weapon.
                coin.transform.position = weapon.WeaponCollider.bounds.center + Vector3.up * 0.5f;
                coin.GetComponent<Rigidbody2D>().velocity = Vector2.down * 3f;
                GameHost.Run(0.3f);
                Assert.False(coin);
                // A coin landing on P2's weapon breaks and leaves P1's count as it was; one
                // landing on P1's weapon adds one.
                Assert.Equal(weapon == P1.Weapon ? tq + 1 : tq, P1.CurrentTongQian);
            }
            Assert.Equal(new[] { "TongQianDestroy", "TongQianGet" }, AudioController.Played.Where(k => k == "TongQianDestroy" || k == "TongQianGet"));
            Assert.True(GameHost.Run(end - EngineHost.GameTime, () => !P1.HasBuff<garterexBuff_DiceGacha>()));
            // One TongQianBorn sound plays per coin rolled.
            Assert.Equal(count, Count("TongQianBorn"));
            Assert.Equal(garterexDiceHead.State.Rotating, dice.CurrentState);
            Assert.True(Pooled<garterexBuff_DiceGacha>());

            // Coins are emptied so the fire that follows has nothing to shoot with.
            P1.GetTongQian(-P1.CurrentTongQian);
            Assert.True(Ult(P1, 0));
            GameHost.Run(0.5f);
            Assert.Equal(garterexDiceHead.State.Crazy, dice.CurrentState);
            Assert.True(dice.DiceFire.isPlaying);
            Assert.Equal(0, Count("PhysicalShoot"));
            // It looks for coins once a second; each coin pays a second of six shots.
            P1.GetTongQian(1);
            Assert.True(GameHost.Run(2f, () => Count("PhysicalShoot") == 6));
            GameHost.Run(1.5f);
            // One coin gives exactly six shots and is used up; no more shots follow in the next
            // 1.5 s.
            Assert.Equal((6, 0), (Count("PhysicalShoot"), P1.CurrentTongQian));
            // It lasts until the fighter falls.
            Hit(P1, P1.CurrentHp, garterexPawn.HurtType.OneShotBig);
            Assert.True(GameHost.Run(3f, () => !P1.HasBuff<garterexBuff_QKYZ>() && Pooled<garterexBuff_QKYZ>()));
            // After the fall the fire is hidden and the dice is back to Rotating.
            Assert.False(dice.ShowFire || dice.CurrentState != garterexDiceHead.State.Rotating);
        }

        [Fact]
        public void ShootPicksTheTaijiOrbByTheHalfsYinOrYangToZapTheRivalOrHealTheOwnerAndBoyHelpsArrowsStickInTheRival()
        {
            Fight(2, 1);
            Put(P1, -2);
            Put(P2, 1);
            var half = P1.Weapon.GetComponent<garterexHalf>();
            var orbs = new List<(bool, garterexProp_Half, Vector2, Vector2)>();
            // Each activation records the half's state, the new orb, its velocity and the velocity
            // expected: a third of the weapon head's velocity plus 5 along the weapon's right.
            P1.OnSkill0Activated += p => orbs.Add((half.State, (garterexProp_Half)p.CachedPropList.Last(),
                p.CachedPropList.Last().GetComponent<Rigidbody2D>().velocity, p.Weapon.LastWeaponHeadVelocity * 0.333f + (Vector2)p.Weapon.transform.right * 5f));
            var rival = Hits(P2);
            var own = Hits(P1);
            Hit(P1, 10f);
            Fill(P1, 100);
            // Runs until the half turns yang or 2.5 s pass, so the first orb comes from yang.
            GameHost.Run(2.5f, () => half.State);
            Hold(0, "Confirm");
            // The half turns between yin and yang every 2 s and tints the weapon to match.
            Assert.True(GameHost.Run(2.5f, () => orbs.Count == 1 && half.State != orbs[0].Item1));
            // The first orb was fired in yang, so it is the yang orb.
            var yang = P1.CachedPropList[0];
            Hold(0, "Confirm");
            GameHost.Run(0.2f);
            Assert.NotEqual(orbs[0].Item1, orbs[1].Item1);
            foreach (var (isYang, orb, v, expected) in orbs)
            {
                // A yang orb attacks and a yin orb heals; never both.
                Assert.Equal((isYang, !isYang), (orb.UseAttack, orb.UseHeal));
                Assert.Equal(expected, v);
            }
            GameHost.Run(0.8f);
            var tint = half.State ? half.YangColor0 : half.YinColor0;
            tint.a = P1.Weapon.WeaponRenderer.color.a;
            // Colours are compared through ToString, after copying the renderer's alpha into the
            // tint, so only the shown precision counts.
            Assert.Equal(tint.ToString(), P1.Weapon.WeaponRenderer.color.ToString());
            GameHost.Run(1f);
            Assert.True(rival.Count >= 2);
            Assert.All(rival, h => Assert.Equal(3f, h));
            // The first entry is the 10 from Hit; the second, -3, is the yin orb's heal.
            Assert.Equal(new[] { 10f, -3f }, own.Take(2));
            Assert.True(GameHost.Run(4f, () => !yang));

            // BoyHelp: an arrow at once, then one every 0.75 s for 7 s, from the assist socket at the rival.
            Put(P1, 4);
            Put(P2, 0);
            rival.Clear();
            Assert.True(Ult(P1, 0));
            GameHost.Run(1.6f);
            // Arrows at 0, 0.75 and 1.5 s make three by 1.6 s.
            Assert.Equal(3, All<garterexProp_Arrow>().Length);
            // An arrow whose body no longer simulates has stuck; its transform and position at
            // that moment are kept.
            var stuck = All<garterexProp_Arrow>().Where(a => !a.GetComponent<Rigidbody2D>().simulated).Select(a => (a.transform, a.transform.position)).ToArray();
            Assert.NotEmpty(rival);
            Assert.All(rival, h => Assert.Equal(10f, h));
            // An arrow stuck in the rival moves with it.
            Put(P2, 2);
            GameHost.Frame();
            // The stuck arrow that moved exactly 2 to the right along with P2 is the one in the
            // rival.
            var arrow = stuck.First(a => (a.transform.position - a.position - Vector3.right * 2).magnitude < 1e-3f).transform;
            GameHost.Run(4f);
            Assert.False(arrow);
            // About 1.6 + 4 + 1.5 s have passed since BoyHelp acted, just past its 7 s.
            GameHost.Run(1.5f - GameHost.Step);
            Assert.False(P1.HasBuff<garterexBuff_BoyHelp>());
            Assert.True(Pooled<garterexBuff_BoyHelp>());
        }

        [Fact]
        public void JellyFishJetAndAuraPoisonTheRivalTheirParticlesTouch()
        {
            Fight(3, 3);
            // The rival stands on the jellyfish's head, within reach of its weapon head.
            Put(P1, -1);
            Put(P2, -1, -1.75f);
            GameHost.Run(0.3f);
            Fill(P1, 100);
            Hold(0, "Confirm", 0.6f);
            // Within 0.5 s of the press the rival takes both the Damage and the PoisonGreen buff.
            Assert.True(GameHost.Run(0.5f, () => P2.HasBuff<garterexBuff_Damage>() && P2.HasBuff<garterexBuff_PoisonGreen>()));
            Assert.True(P1.HasBuff<garterexBuff_JellyFishJet>() && P1.PauseMpRecovery && !P1.HasBuff<garterexBuff_PoisonGreen>());
            GameHost.Run(0.5f);
            Assert.False(P1.HasBuff<garterexBuff_JellyFishJet>() || P1.PauseMpRecovery);
            // From 100 MP the jet leaves between 87 and 90.
            Assert.InRange(P1.CurrentMp, 87f, 90f);
            Assert.True(Pooled<garterexBuff_JellyFishJet>());

            // P2's jellyfish: the aura on its head, with P1 standing on it.
            Put(P2, 1);
            Put(P1, 1, -1.75f);
            Assert.True(Ult(P2, 1));
            // The aura's particle collision hangs under P2's head renderer.
            Assert.StartsWith("JellyFishAura", P2.Presentation.HeadRenderer.GetComponentInChildren<garterexParticleCollision>().name);
            Assert.True(GameHost.Run(0.6f, () => P1.HasBuff<garterexBuff_PoisonGreen>()));
            // P1 is moved away so the aura's 10 s can run out without it.
            Put(P1, -4);
            GameHost.Run(10f);
            Assert.False(P2.HasBuff<garterexBuff_JellyFishAura>());
            Assert.True(Pooled<garterexBuff_JellyFishAura>());
        }

        // The stab's effects spawn under the hidden blade while the axe is out.
        [Fact]
        public void StabWhileTheAxeIsOutRunsWithoutFault()
        {
            Fight(4, 5);
            Put(P1, -4);
            Put(P2, 3);
            Fill(P1, 50);
            Hold(0, "Confirm");
            // A non-null Fuzi means the axe is out when the ult is used.
            Assert.True(GameHost.Run(0.2f, () => ((garterexSkill_Fuzi)P1.Skill0).Fuzi));
            Assert.True(Ult(P1, 0));
            Assert.True(GameHost.Run(2f, () => !P1.HasBuff<garterexBuff_Stab>()));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void FuziThrowsTheAxeAndCallsItBackAndStabChargesThenDashesIntoTheRival()
        {
            Fight(4, 5);
            var fuzi = (garterexSkill_Fuzi)P1.Skill0;
            var weapon = P1.Weapon;
            Put(P1, -4);
            Put(P2, 3);
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(0.2f, () => fuzi.Fuzi));
            var axe = fuzi.Fuzi;
            // The axe leaves in state Go at 12.5 along the weapon's right.
            Assert.Equal((garterexProp_Fuzi.State.Go, (Vector2)weapon.transform.right * 12.5f), (axe.CurrentState, axe.GetComponent<Rigidbody2D>().velocity));
            // While the axe is out the weapon's renderer and collider are hidden.
            Assert.False(weapon.WeaponRenderer.gameObject.activeSelf || weapon.WeaponCollider.gameObject.activeSelf);
            Assert.True(GameHost.Run(3f, () => axe.CurrentState == garterexProp_Fuzi.State.Idle));
            Fill(P1, 50);
            // A second press, paid again with 50 MP, calls the idle axe back.
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(0.2f, () => axe.CurrentState == garterexProp_Fuzi.State.Return));
            Assert.True(GameHost.Run(3f, () => !axe));
            // Once the axe is gone the weapon is shown again.
            Assert.True(weapon.WeaponRenderer.gameObject.activeSelf && weapon.WeaponCollider.gameObject.activeSelf);

            // Stab, with the weapon turned to the rival on the right: still while it charges, then the dash hits.
            Put(P1, -3);
            Put(P2, 1);
            // Holding Horizontal for 0.5 s turns the weapon toward the rival on the right.
            Hold(0, "Horizontal", 0.5f);
            GameHost.Run(0.6f);
            float hp = P2.CurrentHp;
            Assert.True(Ult(P1, 0));
            GameHost.Run(0.3f);
            // 0.3 s into the stab P1 is still.
            Assert.InRange(P1.Rigidbody.velocity.magnitude, 0f, 0.01f);
            Assert.True(GameHost.Run(1f, () => P2.CurrentHp < hp));
            // The dash takes exactly 50 HP.
            Assert.Equal(hp - 50f, P2.CurrentHp, 3);
            // The hit pushes P2 past x = 3.
            Assert.True(GameHost.Run(2f, () => P2.transform.position.x > 3f));
            Assert.True(Pooled<garterexBuff_Stab>());

            // A fighter that is down uses no skill.
            Hit(P1, 0, garterexPawn.HurtType.StepDown);
            GameHost.Run(3f, () => P1.CurrentStState == garterexPawn.StState.Down && Valve == 1f);
            Fill(P1, 50);
            Hold(0, "Confirm");
            GameHost.Run(0.2f);
            // Neither an axe was thrown nor did P1 rise from Down.
            Assert.False(fuzi.Fuzi || P1.CurrentStState != garterexPawn.StState.Down);
        }

        [Fact]
        public void ShootSendsTheLightningAndTheGunnersBallWithRecoilAndBarBoomDropsTheHudBars()
        {
            Fight(7, 8);
            Fill(P1, 50);
            Hold(0, "Confirm");
            Assert.True(GameHost.Run(0.2f, () => P1.CachedPropList.Count == 1));
            var bolt = (garterexProp_Lightning)P1.CachedPropList[0];
            GameHost.Frame();
            // One frame on, the bolt sits within 0.1 of the weapon collider's centre.
            Assert.InRange(Vector2.Distance(P1.Weapon.WeaponCollider.bounds.center, bolt.transform.position), 0f, 0.1f);

            var view = garterexGame.Instance.BattleView;
            var bars = new[] { view.P1HpBar, view.P2HpBar, view.P1StBar, view.P2StBar };
            float y = bars[0].transform.position.y;
            Assert.True(Ult(P1, 0));
            // Bar Boom turns all four HUD bars into dynamic bodies, and within 0.5 s the first has
            // fallen more than half a unit.
            Assert.All(bars, b => Assert.Equal(RigidbodyType2D.Dynamic, b.Rigidbody.bodyType));
            GameHost.Run(0.5f);
            Assert.True(bars[0].transform.position.y < y - 0.5f);

            Vector2 recoil = default, shot = default;
            P2.OnSkill0Activated += p =>
            {
                // Velocities are read inside the activation handler, at the moment the shot
                // leaves.
                recoil = p.Rigidbody.velocity;
                shot = p.CachedPropList[0].GetComponent<Rigidbody2D>().velocity;
            };
            // The gunner shoots once the lightning's stun has let it go.
            Assert.True(GameHost.Run(2f, () => P2.ReceiveInput));
            Fill(P2, 50);
            Hold(1, "Confirm");
            Assert.True(GameHost.Run(0.2f, () => shot != default));
            Assert.IsType<garterexProp_Projectile>(P2.CachedPropList[0]);
            // Recoil is 7.5 against the shot's direction: a shot along (10, 0) gives (-7.5, 0).
            Assert.Equal(-shot.normalized * 7.5f, recoil);
        }
    }
}
