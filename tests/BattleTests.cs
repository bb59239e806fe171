// The battle through the built game (Two mode, P1 fighters 0 and 1, P2 fighters 2 and 1),
// with the rules they rest on: damage branches, stamina states, MP tiers and the event queue's priority.
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.GameFlow;
using St = garterexPawn.StState;

namespace Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Read afresh on each use, so it always gives the current game's BattleView.
        /// </summary>
        static garterexGame_BattleView View => garterexGame.Instance.BattleView;

        // Waits until no moment slows General time and the queue has drained.
        static void Settle()
        {
            // Run's result is ignored, so Settle never fails by itself when time stays slowed; the
            // asserts after it do.
            GameHost.Run(5f, () => Valve == 1f);
            GameHost.Run(0.05f);
        }

        [Fact]
        public void BattleBringsTheFirstOfEachSideIntoPlayAndTheRestWaiting()
        {
            ToBattle();
            var pawns = Object.FindObjectsOfType<garterexPawn>();
            // Two fighters a side, as ToBattle picks them.
            Assert.Equal(4, pawns.Length);
            Assert.Equal((garterexPawn.TeamType.P1, garterexPawn.TeamType.P2), (P1.Team, P2.Team));
            foreach (var p in pawns)
            {
                // Only the two in play are simulated and hold a weapon, yet every pawn, waiting or
                // not, already names the other side's fighter in play as its RivalPawn.
                bool playing = p == P1 || p == P2;
                Assert.Equal(playing, p.Rigidbody.simulated);
                Assert.Equal(playing, (bool)p.Weapon);
                Assert.Same(p.Team == garterexPawn.TeamType.P1 ? P2 : P1, p.RivalPawn);
            }
            var waiting = pawns.Single(p => p.Team == garterexPawn.TeamType.P1 && p != P1);
            // The P1 fighter not in play stands on P1's waiting socket 1.
            Assert.Equal(View.P1WaitingPosSocket[1].position, waiting.transform.position);
            // Sorted, so the order FindObjectsOfType returns the inputers in does not matter.
            Assert.Equal(new[] { "PawnInputer device0", "PawnInputer device1" },
                Object.FindObjectsOfType<garterexPawnInputer_Player>().Select(i => i.name).OrderBy(n => n));
            // The camera targets and the cursors count only the two fighters in play.
            Assert.Equal(2, garterexBattleCamera.Instance.Target.Count);
            Assert.Equal(2, Object.FindObjectsOfType<garterexHUDCursor>().Length);
            // Each fighter's head is rendered live into its icon.
            GameHost.Run(0.1f);
            var items = garterexLiveTextureSystem.Instance.AllItem;
            Assert.Equal(4, items.Count);
            Assert.Contains(View.P1Icon.GetPawnIcon(1).IconRenderer.material.mainTexture, items.Select(i => (Texture)i.Rt));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void EachFighterHasAShadowAtItsFeetThatFollowsItAndTakesItsBodysTint()
        {
            ToBattle();
            foreach (var p in new[] { P1, P2 })
            {
                var shadow = p.GetComponentInChildren<a3PawnShadow>().transform;
                var body = p.Presentation.BodyRenderer;
                Put(p, p == P1 ? 3 : -3);
                // The tint is changed first, so equal Multipliers show the shadow takes a change
                // and not just a shared default.
                p.Presentation.SetAllSpriteColor(false);
                GameHost.Frame();
                // After one frame the shadow sits, to 4 decimals, at the horizontal centre and the
                // bottom edge of the body's bounds.
                Assert.Equal(body.bounds.center.x, shadow.position.x, 4);
                Assert.Equal(body.bounds.min.y, shadow.position.y, 4);
                Assert.Equal(body.GetComponent<a3InkSpriterMkIIIRenderer>().Multiplier, shadow.GetComponent<a3InkSpriterMkIIIRenderer>().Multiplier);
            }
        }

        [Fact]
        public void HudFollowsHpMpUltAndStaminaAndTheMarkersFaceTheRival()
        {
            ToBattle();
            GameHost.Run(5f);
            // P2 takes 10, then P1 a StepDown with no damage; Settle lets the slowed time they
            // cause pass before the HUD is read.
            Hit(P2, 10f);
            GameHost.Run(0.05f);
            Hit(P1, 0f, garterexPawn.HurtType.StepDown);
            Settle();
            Assert.True(P2.CurrentHp <= 90f);
            Assert.Equal(P2.CurrentHp01, View.P2HpBar.Value01);
            // Tier and ratio as P1's MP stands; both P1 MP bars must show the same tier, and the
            // main bar the same ratio.
            P1.GetCurrentMpInfo(out int tier, out float ratio);
            Assert.Equal(0, tier);
            Assert.Equal((tier, ratio), (View.P1MpBar.FirstEnableTierIndex, View.P1MpBar.FirstDisableTierValue01));
            Assert.Equal(tier, View.P1MpBarFollow.FirstEnableTierIndex);
            Assert.Equal(P2.CurrentUlt01, View.P2UltBar.Value01);
            Assert.True(P2.CurrentUlt01 >= 0.1f);
            // The threshold mark, not the bar, takes the threshold colours, blinking once the ult reaches it.
            var ult = View.P2UltBar;
            Assert.Equal(((Color)ult.ThresholdNormalColor, Color.white), (ult.ThresholdMark.color, ult.Progress.color));
            P2.ChangeUlt(P2.MaxUlt);
            GameHost.Frame();
            Assert.Equal(((Color)ult.ThresholdBlinkColor, Color.white), (ult.ThresholdMark.color, ult.Progress.color));
            // P1 is Down from the StepDown, so only its stamina bar shows the alert background and
            // the disabled foreground.
            Assert.Equal(St.Down, P1.CurrentStState);
            Assert.True(View.P1StBar.BackgroundAlert && View.P1StBar.ForegroundDisable);
            Assert.False(View.P2StBar.BackgroundAlert || View.P2StBar.ForegroundDisable);
            Assert.True(View.P1Follow.gameObject.activeSelf);
            // P1 stands left of P2, so its marker keeps scale x 1 while P2's is mirrored to -1,
            // and P1's sits to the left of its body's centre.
            Assert.True(P1.transform.position.x < P2.transform.position.x);
            Assert.Equal((1f, -1f), (View.P1Follow.localScale.x, View.P2Follow.localScale.x));
            Assert.True(View.P1Follow.position.x < P1.Presentation.BodyRenderer.bounds.center.x);
        }

        // The presses ToBattle makes in Select, until Battle has been entered; the HUD bars' spots then.
        static (Vector3, Vector3) Picks()
        {
            Press(0, "Confirm", "Confirm");
            Press(1, "Left", "Confirm", "Left", "Confirm");
            Assert.True(GameHost.Run(5f, () => garterexGame.Instance.IsInBattleState()));
            return (View.P1HpBar.transform.position, View.P2HpBar.transform.position);
        }

        // Death, the next fighter, the win and the way back to the menu, with the loading cover and the arena switched on the
        // menu's entry.
        [Fact]
        public void LastFighterDownShowsTheWinnerAndReturnsToACleanMenuForTheNextBattle()
        {
            ToSelect(1);
            // The bars' spots at the first battle's start, compared with the second battle's at
            // the end.
            var hud = Picks();
            GameHost.Run(1f);
            var first = P2;
            var nextIcon = View.P2Icon.GetPawnIcon(1);
            // 200 is more than the fighter has, so this one hit kills; 0.05 s later Valve has
            // dropped to 0.1.
            Hit(first, 200f);
            GameHost.Run(0.05f);
            Assert.False(first.Alive);
            Assert.Equal(0.1f, Valve);
            // The dead fighter's head moves to the PawnDeadCollider layer and its body gains a
            // garterexPawnDeadPart.
            Assert.Equal((int)SRLayers.PawnDeadCollider, first.Presentation.Head.gameObject.layer);
            Assert.NotNull(first.Presentation.Body.GetComponent<garterexPawnDeadPart>());
            // Within 5 s the next fighter is in play as P2 and is P1's rival, and its icon has
            // moved from index 1 to 0.
            Assert.True(GameHost.Run(5f, () => P2 != first));
            Assert.True(P2.Alive && P2.Weapon);
            Assert.Same(P2, P1.RivalPawn);
            Assert.Same(nextIcon, View.P2Icon.GetPawnIcon(0));
            // 2.5 s more and it is simulated and out of NoHurt, so the second killing hit can
            // land.
            GameHost.Run(2.5f);
            Assert.True(P2.Rigidbody.simulated && !P2.NoHurt);
            Hit(P2, 200f);
            Assert.True(GameHost.Run(5f, () => View.P1WinResult.gameObject.activeSelf));
            Assert.False(View.P2WinResult.gameObject.activeSelf);
            // Held so the end can check that this arena was switched off and another made current.
            var arena = garterexBattleFieldManager.Instance.GetCurrentField();
            var cover = garterexHUDManager.Instance.Loading.GetComponent<EvroVel.UIDissolve.UIDissolve>();
            // DissolveAmount drops below 0.5 while the game is still in Battle, and reads -0.08
            // once the menu has been entered.
            Assert.True(GameHost.Run(20f, () => cover.DissolveAmount < 0.5f));
            Assert.True(garterexGame.Instance.IsInBattleState());
            Assert.True(GameHost.Run(5f, () => garterexGame.Instance.IsInMenuState()));
            Assert.Equal(-0.08f, cover.DissolveAmount, 3);
            Assert.Equal(1, garterexGame.Instance.CompleteBattleCount);
            // Nothing of the battle stays: no pawns, no live textures, and the Battle object is
            // off.
            Assert.Empty(Object.FindObjectsOfType<garterexPawn>());
            Assert.Empty(garterexLiveTextureSystem.Instance.AllItem);
            Assert.False(garterexGame.Instance.Battle.gameObject.activeSelf);
            Assert.NotSame(arena, garterexBattleFieldManager.Instance.GetCurrentField());
            Assert.False(arena.gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
            // The menu's list starts closed: the first Confirm shows it.
            Press(0, "Confirm");
            GameHost.Run(0.5f);
            Assert.True(garterexGame.Instance.IsInMenuState() && garterexGame.Instance.MenuView.Items.gameObject.activeSelf);
            // The next battle's HUD starts where the first one's did, though the camera left it elsewhere.
            Press(0, "Confirm");
            // Run's result is ignored; Picks then repeats the first battle's presses, and its bars
            // must land where hud recorded them.
            GameHost.Run(4f, () => Sel1.Inited);
            Assert.Equal(hud, Picks());
        }

        // The round clock and its time-up strike, with the arena's colour scheme at time-up.
        [Fact]
        public void RoundClockStrikesTheLowerFighterAtNightAndStartsAgainByDay()
        {
            ToBattle();
            var clock = garterexHudTimer.Instance;
            // 5 down makes P2 the lower fighter when the strike comes.
            Hit(P2, 5f);
            GameHost.Run(20f);
            // Half the clock after 20 s, to one decimal; it reads 1 by the time Attack shows,
            // within 45 s in all.
            Assert.Equal(0.5f, clock.Clock.Value01, 1);
            Assert.True(GameHost.Run(25f, () => clock.Attack.gameObject.activeSelf));
            Assert.Equal(1f, clock.Clock.Value01);
            GameHost.Run(2f);
            // Two seconds into the night the ambient colour is (0.5, 0.5, 0.7) with alpha 1 from
            // the three-value constructor.
            Assert.Equal(new Color(0.5f, 0.5f, 0.7f), Shader.GetGlobalColor("_PawnAmbientColor"));
            // The charge, started 2 s into the night, plays on until the strike (3.5 s or more after it).
            GameHost.Run(2f);
            Assert.True(clock.Charging.isPlaying);
            float hp1 = P1.CurrentHp, hp2 = P2.CurrentHp;
            Assert.True(GameHost.Run(10f, () => !clock.Attack.gameObject.activeSelf));
            Settle();
            // The strike takes 10 from P2, the lower one, and nothing from P1.
            Assert.Equal((hp1, hp2 - 10f), (P1.CurrentHp, P2.CurrentHp));
            // Then the clock starts again near 0 and the ambient colour is back to white within 3
            // s.
            Assert.True(clock.Clock.Value01 < 0.05f);
            Assert.True(GameHost.Run(3f, () => Shader.GetGlobalColor("_PawnAmbientColor").Equals(Color.white)));
        }

        [Fact]
        public void StickSwingsTheWeaponAndItsPushOnTheGroundLaunchesTheFighter()
        {
            ToBattle();
            // A Horizontal -1 entry for player 0 at the current time.
            Script.Add(EngineHost.GameTime, 0, "Horizontal", -1f, 0.6f);
            GameHost.Run(0.1f);
            // Exactly 720 degrees per second, enough to take the weapon head past
            // HitVelocityThreshold.
            Assert.Equal(720f, P1.Weapon.Rigidbody.angularVelocity);
            Assert.True(P1.Weapon.LastWeaponHeadVelocityMagnitude > garterexPawn.HitVelocityThreshold);
            GameHost.Run(0.5f);
            // Half a second on, the weapon rests at 180 degrees to the nearest whole degree.
            Assert.Equal(180f, P1.Weapon.Rigidbody.rotation, 0);
            Assert.False(P1.Presentation.FaceLeftOrRight);
            Assert.True(P2.Presentation.FaceLeftOrRight);
            // Pawn_Ground sounds so far, so a later one marks the landing after the push.
            int landings = AudioController.Played.Count(k => k.StartsWith("Pawn_Ground"));
            Script.Add(EngineHost.GameTime, 0, "Vertical", -1f, 0.3f);
            // The Vertical -1 push launches P1 upward faster than 10; after its next landing sound
            // it is moving up faster than 2 again within 0.1 s.
            Assert.True(GameHost.Run(0.5f, () => P1.LastVelocity.y > 10f));
            Assert.True(GameHost.Run(5f, () => AudioController.Played.Count(k => k.StartsWith("Pawn_Ground")) > landings));
            Assert.True(GameHost.Run(0.1f, () => P1.LastVelocity.y > 2f));
        }

        // The ground holds an idle fighter where it stands, and a stroke of the weapon down along it rows the fighter
        // away from the stroke.
        [Fact]
        public void AnIdleFighterStaysWhereItStandsAndStrokesAlongTheGroundRowItSideways()
        {
            ToBattle();
            GameHost.Run(1f);
            float x = P1.transform.position.x;
            GameHost.Run(3f);
            // After 3 s with no input, x is unchanged to 2 decimals.
            Assert.Equal(x, P1.transform.position.x, 2);
            // Each stroke is a Horizontal -1 entry followed by a Vertical -1 one; two strokes must
            // carry P1 more than 4 toward negative x.
            for (int i = 0; i < 2; i++)
            {
                Script.Add(EngineHost.GameTime, 0, "Horizontal", -1f, 0.5f);
                GameHost.Run(0.5f);
                Script.Add(EngineHost.GameTime, 0, "Vertical", -1f, 0.3f);
                GameHost.Run(1.5f);
            }
            Assert.True(P1.transform.position.x < x - 4f);
        }

        [Fact]
        public void StaminaDrainsWhileSwingingAndDownLastsUntilItIsFull()
        {
            ToBattle();
            Script.Add(EngineHost.GameTime, 0, "Vertical", 1f, 9f);
            GameHost.Run(1f);
            // One second of holding Vertical 1 leaves stamina between 80 and 85.
            Assert.InRange(P1.CurrentSt, 80f, 85f);
            // When Overworked starts stamina is already under 20, and 1.5 s later it is at 0 and
            // still Overworked.
            Assert.True(GameHost.Run(5f, () => P1.CurrentStState == St.Overworked));
            Assert.True(P1.CurrentSt < 20f);
            GameHost.Run(1.5f);
            Assert.Equal((0f, St.Overworked), (P1.CurrentSt, P1.CurrentStState));
            // Normal returns within 3 s with stamina at 20 to 23.
            Assert.True(GameHost.Run(3f, () => P1.CurrentStState == St.Normal));
            Assert.InRange(P1.CurrentSt, 20f, 23f);
            // After a StepDown and 2 s, P1 is still Down at 60 to 75 stamina; it turns Normal
            // within 2 s more, with CurrentSt at MaxSt.
            Hit(P1, 0f, garterexPawn.HurtType.StepDown);
            Settle();
            GameHost.Run(2f);
            Assert.Equal(St.Down, P1.CurrentStState);
            Assert.InRange(P1.CurrentSt, 60f, 75f);
            Assert.True(GameHost.Run(2f, () => P1.CurrentStState == St.Normal));
            Assert.True(P1.CurrentSt >= P1.MaxSt);
            GameHost.Run(0.05f);
            // 0.05 s after that, P1's stamina bar is scaled above 1 in y.
            Assert.True(View.P1StBar.transform.localScale.y > 1f);
        }

        [Fact]
        public void MpRegeneratesUpToItsTiersAndUltFillsFromSwingsAndDamage()
        {
            ToBattle();
            float mp = P1.CurrentMp;
            GameHost.Run(1f);
            // MP rises by 10 (to 1 decimal) in one second and stands at 100 after 10 s more.
            Assert.Equal(mp + 10f, P1.CurrentMp, 1);
            GameHost.Run(10f);
            Assert.Equal(100f, P1.CurrentMp);
            // Rows of MP, level and ratio. They fit tiers of 50: 100 fills both (level 1, ratio
            // 0), 70 is 20 into the second (level 0, 0.4) and 29 is 0.58 of the first with none
            // full (level -1).
            foreach (var (value, level, ratio) in new[] { (100f, 1, 0f), (70f, 0, 0.4f), (29f, -1, 0.58f) })
            {
                P1.CurrentMp = value;
                P1.GetCurrentMpInfo(out int l, out float r);
                Assert.Equal((level, ratio), (l, r));
            }
            // Spending MP plays the follow bar's effect.
            P1.ChangeMp(-20f, 0);
            Assert.True(View.P1MpBarFollow.Effect.isPlaying);
            float ult = P1.CurrentUlt;
            Script.Add(EngineHost.GameTime, 0, "Vertical", 1f, 1f);
            GameHost.Run(1.1f);
            // A second of swinging adds 8 times the share of MaxSt now missing: with MaxSt 100 and
            // CurrentSt 75 it adds 2.
            Assert.Equal(ult + 8f * (P1.MaxSt - P1.CurrentSt) / P1.MaxSt, P1.CurrentUlt, 2);
            ult = P2.CurrentUlt;
            Hit(P2, 10f);
            GameHost.Run(0.05f);
            // A hit of 10 raises the victim's ult by 10.
            Assert.Equal(ult + 10f, P2.CurrentUlt, 3);
            P2.ChangeUlt(500f);
            // ChangeUlt clamps: adding 500 leaves CurrentUlt01 at exactly 1.
            Assert.Equal(1f, P2.CurrentUlt01);
        }

        // Raises P1's blade (and turns P2's away), puts the rival beside P1 at rest, then swings the blade down through it.
        static void SwingAt(garterexPawn pawn)
        {
            // Entries for player 0 and player 1 at the same time, chained through Add.
            Script.Add(EngineHost.GameTime, 0, "Vertical", 1f, 0.4f).Add(EngineHost.GameTime, 1, "Horizontal", 1f, 0.4f);
            GameHost.Run(0.4f);
            // Puts the target 2.2 to P1's right at P1's height.
            Put(pawn, P1.transform.position.x + 2.2f, P1.transform.position.y);
            GameHost.Run(0.1f);
            Script.Add(EngineHost.GameTime, 0, "Vertical", -1f, 0.3f).Add(EngineHost.GameTime, 0, "Horizontal", 1f, 0.3f);
            GameHost.Run(0.3f);
        }

        [Fact]
        public void FastBladeHurtsTheRivalButNotATeammate()
        {
            ToBattle();
            float hp = P2.CurrentHp;
            SwingAt(P2);
            // The swing takes 10 to 25 and leaves the IgnoreBigHurt buff.
            Assert.InRange(hp - P2.CurrentHp, 10f, 25f);
            Assert.True(P2.HasBuff<garterexBuff_IgnoreBigHurt>());
            var mate = Object.FindObjectsOfType<garterexPawn>().Single(p => p.Team == P1.Team && p != P1);
            // A contact reported straight to OnHitOtherEnter on a teammate leaves its HP full once
            // the queue settles.
            P1.OnHitOtherEnter(mate, mate.transform.position, Vector2.up);
            Settle();
            Assert.Equal(mate.MaxHp, mate.CurrentHp);
        }

        [Fact]
        public void DamageTakesOneBranchByKindAndState()
        {
            ToBattle();
            float hp = P2.CurrentHp;
            Hit(P2, 10f);
            GameHost.Run(0.05f);
            // A plain hit of 10 costs 10 and leaves the stamina state Normal and Valve at 1.
            Assert.Equal((hp - 10f, St.Normal, 1f), (P2.CurrentHp, P2.CurrentStState, Valve));
            Hit(P2, 10f, garterexPawn.HurtType.OneShotBig);
            GameHost.Run(0.05f);
            // OneShotBig also costs 10 but drops Valve to 0 and grants IgnoreBigHurt, under which
            // the next hit of 10 costs nothing.
            Assert.Equal((hp - 20f, 0f), (P2.CurrentHp, Valve));
            Assert.True(P2.HasBuff<garterexBuff_IgnoreBigHurt>());
            Hit(P2, 10f);
            Settle();
            Assert.Equal(hp - 20f, P2.CurrentHp);
            GameHost.Run(0.3f);
            // NoHurt is off again 0.3 s after the queue settles.
            Assert.False(P2.NoHurt);
            // Stamina at 1 puts P2 in Overworked; a hit of 20 there costs 20, knocks it Down and
            // empties stamina.
            P2.CurrentSt = 1f;
            GameHost.Run(0.05f);
            Assert.Equal(St.Overworked, P2.CurrentStState);
            Hit(P2, 20f);
            GameHost.Run(0.05f);
            Assert.Equal((hp - 40f, St.Down, 0f), (P2.CurrentHp, P2.CurrentStState, P2.CurrentSt));
            Settle();
            // A hit for all remaining HP leaves 0 and Alive false.
            Hit(P2, P2.CurrentHp);
            GameHost.Run(0.05f);
            Assert.Equal((0f, false), (P2.CurrentHp, P2.Alive));
        }

        [Fact]
        public void EventQueueRunsOneEventOfTheHighestKindPerStepAndMomentsRestoreTime()
        {
            ToBattle();
            float hp1 = P1.CurrentHp, hp2 = P2.CurrentHp;
            // Four hits queued in the same step.
            Hit(P1, 5f);
            Hit(P2, 5f, garterexPawn.HurtType.OneShotBig);
            Hit(P1, 0f, garterexPawn.HurtType.StepDown);
            Hit(P2, 0f, garterexPawn.HurtType.StepDown);
            GameHost.Run(0.05f);
            // 0.05 s later exactly one fighter is Down, no HP has dropped and Valve is 0: one
            // StepDown has run and the rest are held.
            Assert.Equal(1, new[] { P1, P2 }.Count(p => p.CurrentStState == St.Down));
            Assert.Equal((hp1, hp2, 0f), (P1.CurrentHp, P2.CurrentHp, Valve));
            GameHost.Run(0.2f);
            var camera = garterexBattleCamera.Instance;
            // During that moment the camera zooms in (factor under 1) and shows its mask; once
            // settled they are back at 1 and 0.
            Assert.True(camera.GetZoomFactor() < 1f && camera.GetMaskAlpha() > 0f);
            Settle();
            Assert.Equal((1f, 0f), (camera.GetZoomFactor(), camera.GetMaskAlpha()));
            Hit(P1, 5f);
            Hit(P2, 5f);
            GameHost.Run(0.05f);
            // The 5s queued earlier never land: after this pair each HP is down by 5, not 10.
            Assert.Equal((hp1 - 5f, hp2 - 5f), (P1.CurrentHp, P2.CurrentHp));
            // up is whichever fighter is not Down, and player is the index whose Cancel press goes
            // to it.
            var (up, player) = P1.CurrentStState == St.Down ? (P2, 1) : (P1, 0);
            up.ChangeUlt(100f);
            Script.Add(EngineHost.GameTime, player, "Cancel");
            GameHost.Run(0.1f);
            var moment = garterexMomentEffectController.Instance;
            // The Cancel with a full ult starts a moment that shows its text; once it ends the
            // text hides and the ult is nearly spent.
            Assert.True(moment.TextGo.activeSelf && moment.IsInMomentState());
            Settle();
            Assert.False(moment.TextGo.activeSelf);
            Assert.True(up.CurrentUlt01 < 0.05f);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void CameraFramesBothFightersAndTheHudKeepsItsPlaceOnScreen()
        {
            ToBattle();
            var camera = garterexBattleCamera.Instance;
            GameHost.Run(20f);
            Vector3 p1 = P1.transform.position, p2 = P2.transform.position;
            // A spread of 0..25 gives size 6..10; a centre of -12.5..12.5 gives x -4.5..4.5.
            Assert.Equal(6f + (p2.x - p1.x) * 0.16f, camera.GetSize(), 2);
            // Example: fighters at -2 and 8 have their centre at 3, giving camera x 1.08.
            Assert.Equal((p1.x + p2.x) / 2f * 0.36f, camera.transform.position.x, 2);
            // Where the commander stood on screen when the battle began: camera at the origin, size 7.5, 16:9.
            var hud = camera.WorldToViewportPoint(View.P1Commander.transform.position);
            Assert.Equal((0.275f, 0.9f), ((float)System.Math.Round(hud.x, 3), (float)System.Math.Round(hud.y, 3)));
        }

        [Fact]
        public void EffectsComeFromThePoolAndTheSpawnBlastSparesTheFighterItBringsIn()
        {
            ToBattle();
            foreach (var name in new[] { "UltFire", "Sweat", "HurtEffectLoop" })
                Assert.True(a3EffectPool.IsSpawned(Effects(P1, name).Single().transform));
            // The blast's push itself is shown by its menu item (EditorMenuTests).
            var blast = garterexPawnManager.Instance.PlaySpawnEffect(P2.transform.position + Vector3.left, 0.1f, P1, true);
            GameHost.Run(0.15f);
            Assert.True(P2.HasBuff<garterexBuff_Hitback>() && !P1.HasBuff<garterexBuff_Hitback>());
            Hit(P2, 5f);
            GameHost.Run(0.05f);
            // The hurt effect is a pool spawn that goes back within 2 s; the blast object is gone
            // by then.
            var hurt = Effects(P2, "HurtEffectOneShotSmall").Single().transform;
            Assert.True(a3EffectPool.IsSpawned(hurt));
            GameHost.Run(2f);
            Assert.False(a3EffectPool.IsSpawned(hurt));
            Assert.False(blast);
        }

        [Fact]
        public void HudSpikesComeOutNearAFighterAndHurtItOnContact()
        {
            ToBattle();
            // Four spike groups in all; the ones on P1's HP bar start with their colliders off.
            Assert.Equal(4, garterexHudSpikeController.Instance.AllSpikeGroup.Count);
            var spikes = View.P1HpBar.GetComponentInChildren<garterexHudSpikeGroup>().AllSpikes;
            Assert.All(spikes, s => Assert.False(s.GetComponentInChildren<Collider2D>().enabled));
            var bar = View.P1HpBar.GetComponent<BoxCollider2D>().bounds;
            var hits = Fighters.Hits(P1);
            // The weapon hangs down, so the head meets the spikes before the blade meets the bar.
            Put(P1, bar.center.x, bar.min.y - 2.5f, -90, Vector2.up * 8f);
            Assert.True(GameHost.Run(1f, () => hits.Count > 0));
            // At least one spike has come out (collider on, scale x above 0), and every hit
            // recorded for P1 is 0 to 5.
            Assert.Contains(spikes, s => s.GetComponentInChildren<Collider2D>().enabled && s.transform.localScale.x > 0f);
            Assert.All(hits, h => Assert.InRange(h, 0f, 5f));
        }
    }
}
