// The fighters' behaviour trees, each task's result and the AI inputers' hand-off, through the built game.
// A task is shown on P1's fighter by giving its inputer a tree of that task (a check followed by a press).
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Play;
using UnityEngine;
using Xunit;
using static Tests.GameFlow;
using Cmp = CheckDistance.Compare;
using Team = garterexPawn.TeamType;

namespace Tests
{
    public class AiTests
    {
        /// <summary>
        /// Picks the BtAi inputer that has a pawn on the given team which is not an Npc, so a
        /// summon's inputer is never returned. First throws when none matches, which is why each
        /// test waits for the fighters before calling it.
        /// </summary>
        static garterexPawnInputer_BtAi Ai(Team team) =>
            Object.FindObjectsOfType<garterexPawnInputer_BtAi>().First(i => i.Pawn && i.Pawn.Team == team && !i.Pawn.IsNpc);

        /// <summary>
        /// Each read searches again, so after a fighter dies Me and Rival give whichever pawn that
        /// team's inputer then drives.
        /// </summary>
        static garterexPawn Me => Ai(Team.P1).Pawn;
        static garterexPawn Rival => Ai(Team.P2).Pawn;

        /// <summary>
        /// Tests compare this with Assert.Same against a roster entry's Config.Bt, so it must be
        /// the very asset, not an equal copy.
        /// </summary>
        static ExternalBehavior TreeOf(garterexPawnInputer_BtAi ai) => ai.GetComponent<BehaviorTree>().ExternalBehavior;

        // Watch mode: player 0 picks P1's two fighters with the given presses, then fighters 3 and 2 for P2; until both
        // fighters are past their spawn effect.
        static void Watch(params string[] p1)
        {
            ToSelect(2);
            Press(0, p1);
            Press(0, "Confirm", "Left", "Confirm");
            // The count spans every BtAi inputer, so it reaches two once two of them have a pawn
            // out of NoHurt; the assert fails if Run's 8 s pass first.
            Assert.True(GameHost.Run(8f, () => Object.FindObjectsOfType<garterexPawnInputer_BtAi>().Count(i => i.Pawn && !i.Pawn.NoHurt) == 2));
        }

        // Gives the inputer a tree of the given root (none: an idle tree) and runs a frame.
        static void Give(garterexPawnInputer_BtAi ai, Task root)
        {
            // A fresh asset per call, so giving a second tree never alters the first one while it
            // is still assigned.
            var tree = EngineHost.NewAsset<ExternalBehaviorTree>("Test");
            tree.RootTask = root;
            ai.GetComponent<BehaviorTree>().ExternalBehavior = tree;
            // Passes reads the inputer's pending input right after this frame, so this one frame
            // is all the new root gets to act before it is judged.
            GameHost.Frame();
        }

        /// <summary>
        /// The press follows the check in a Sequence, which stops at the first child that fails, so
        /// PendingAction0Down after Give's frame is set only when the check succeeded. Example:
        /// CheckGround on a fighter placed in the air fails, DoAction never runs, and Passes is
        /// false. Each call replaces P1's tree, so no check carries state into the next call.
        /// </summary>
        static bool Passes(Task check)
        {
            Give(Ai(Team.P1), new Sequence().Add(check, new DoAction()));
            return Ai(Team.P1).PendingAction0Down;
        }

        static void Kill(garterexPawn p)
        {
            // A OneShotBig hit for the whole of CurrentHp; the wait of up to 3 s lets Alive turn
            // false before the caller goes on.
            Hit(p, p.CurrentHp, garterexPawn.HurtType.OneShotBig);
            Assert.True(GameHost.Run(3f, () => !p.Alive));
        }

        [Fact]
        public void WatchScriptPlaysTreeAgainstTreeToAWinnerAndBackToTheMenu()
        {
            GameHost.Start(InputScript.Load(PlayFile("watch.txt")));
            // Twenty seconds for the script to reach a battle where both sides' fighters are
            // driven by BtAi inputers.
            Assert.True(GameHost.Run(20f, () => Object.FindObjectsOfType<garterexPawnInputer_BtAi>().Count(i => i.Pawn) == 2));
            Assert.Equal(garterexGame.ModeType.Watch, garterexGame.Instance.CurrentModeType);
            // The script's picks give P1 roster fighter 0 and P2 fighter 3, and each inputer runs
            // that entry's own tree asset.
            Assert.Same(Assets.PlayerPawns[0].Config.Bt, TreeOf(Ai(Team.P1)));
            Assert.Same(Assets.PlayerPawns[3].Config.Bt, TreeOf(Ai(Team.P2)));
            // No player inputer exists in Watch mode, so only the trees move the fighters until
            // one side wins within 90 s.
            Assert.Empty(Object.FindObjectsOfType<garterexPawnInputer_Player>());
            var view = garterexGame.Instance.BattleView;
            Assert.True(GameHost.Run(90f, () => view.P1WinResult.gameObject.activeSelf || view.P2WinResult.gameObject.activeSelf));
            Assert.True(GameHost.Run(15f, () => garterexGame.Instance.IsInMenuState()));
            Assert.Equal(1, garterexGame.Instance.CompleteBattleCount);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SingleRandomRival03PutsThePlayerAgainstTheRosterTreeWhoseInputReachesThePawnEachFrame()
        {
            ToSelect(0);
            Press(0, "Confirm", "Confirm");
            // Any, not a count of two: here only the rival side is driven by a tree.
            Assert.True(GameHost.Run(10f, () => Object.FindObjectsOfType<garterexPawnInputer_BtAi>().Any(i => i.Pawn)));
            var ai = Ai(Team.P2);
            Assert.Equal("PawnInputer BtAi", ai.name);
            // ai.Pawn.Id indexes the roster, so the tree must be the one belonging to whichever
            // fighter was drawn.
            Assert.Same(Assets.PlayerPawns[ai.Pawn.Id].Config.Bt, TreeOf(ai));
            Assert.Equal(Team.P1, Object.FindObjectOfType<garterexPawnInputer_Player>().Pawn.Team);
            int moves = 0;
            for (int i = 0; i < 60; i++)
            {
                // The inputer's values before a frame must equal the pawn's after it, on each of
                // 60 frames, so its input reaches the pawn every frame.
                var sent = (ai.PendingWeaponRotateDir, ai.PendingWeaponJoystick, ai.PendingAction0Down, ai.PendingAction0Stay);
                GameHost.Frame();
                Assert.Equal(sent, (ai.Pawn.PendingWeaponRotateDir, ai.Pawn.PendingWeaponJoystick, ai.Pawn.PendingAction0Down, ai.Pawn.PendingAction0Stay));
                // Counts frames with a nonzero rotate direction; over 30 of the 60 means the tree
                // turns the weapon on most frames.
                moves += sent.PendingWeaponRotateDir != 0 ? 1 : 0;
            }
            Assert.True(moves > 30);
            // The tree rows its fighter to the idle player and hurts it.
            Assert.True(GameHost.Run(39f, () => P1.CurrentHp < P1.MaxHp));
        }

        [Fact]
        public void BtAiStopsWhenItsPawnDiesAndTakesTheNextFightersTree()
        {
            Watch("Confirm", "Confirm");
            var ai = Ai(Team.P1);
            var first = ai.Pawn;
            Assert.Same(Assets.PlayerPawns[0].Config.Bt, TreeOf(ai));
            // One frame after the death the inputer's object is switched off, and within 3 s it is
            // back driving roster fighter 1 with fighter 1's tree.
            Kill(first);
            GameHost.Frame();
            Assert.False(ai.gameObject.activeSelf);
            Assert.True(GameHost.Run(3f, () => ai.gameObject.activeSelf));
            Assert.Equal(1, ai.Pawn.Id);
            Assert.Same(Assets.PlayerPawns[1].Config.Bt, TreeOf(ai));
        }

        [Fact]
        public void LagAiCopiesItsOwnerAndTheSummonFallsBackToTheOwnersTreeWhenTheOwnerDies()
        {
            Watch("Down", "Right", "Confirm", "Confirm");
            var owner = Me;
            // These picks give roster fighter 5, whose full ult brings out a summon driven by a
            // LagAi inputer.
            Assert.Equal(5, owner.Id);
            owner.CurrentUlt = owner.MaxUlt;
            Assert.True(GameHost.Run(5f, () => Object.FindObjectOfType<garterexPawnInputer_LagAi>()));
            var lag = Object.FindObjectOfType<garterexPawnInputer_LagAi>();
            var kid = lag.Pawn;
            Assert.True(kid.IsNpc);
            Assert.Contains(kid, owner.CachedSummonPawn);
            // For 10 frames the summon's weapon input equals the owner's on the same frame.
            for (int i = 0; i < 10; i++)
            {
                GameHost.Frame();
                Assert.Equal((owner.PendingWeaponRotateDir, owner.PendingWeaponJoystick), (kid.PendingWeaponRotateDir, kid.PendingWeaponJoystick));
            }
            // The owner's jump is repeated by the summon within a quarter of a second.
            owner.CurrentMp = owner.MpTiers[0];
            // -1 means not yet fired; the handler stamps the game time when skill 0 fires, and the
            // summon's press is timed against it.
            float jumped = -1;
            owner.OnSkill0Activated += p => jumped = EngineHost.GameTime;
            // Ai skips Npc pawns, so this gives the press tree to the owner's inputer, not the
            // summon's.
            Give(Ai(Team.P1), new DoAction());
            Assert.True(GameHost.Run(1f, () => jumped > 0));
            Assert.True(GameHost.Run(0.5f, () => kid.PendingAction0Down));
            // The summon's press must come no later than 0.25 s after the owner's, with three
            // GameHost steps of slack.
            Assert.InRange(EngineHost.GameTime - jumped, 0f, 0.25f + 3 * GameHost.Step);

            Kill(owner);
            // Once the owner dies the LagAi tests false and a BtAi inputer drives the summon with
            // fighter 5's tree; Single fails unless exactly one inputer drives it.
            var bt = Object.FindObjectsOfType<garterexPawnInputer_BtAi>().Single(i => i.Pawn == kid);
            Assert.False(lag);
            Assert.Same(Assets.PlayerPawns[5].Config.Bt, TreeOf(bt));
            // The summon has a single MP tier of 20.
            Assert.Equal(new[] { 20f }, kid.MpTiers);
            // After half a second the new inputer's input reaches the summon on the next frame, as
            // with any BtAi.
            GameHost.Run(0.5f);
            var sent = (bt.PendingWeaponRotateDir, bt.PendingWeaponJoystick);
            GameHost.Frame();
            Assert.Equal(sent, (kid.PendingWeaponRotateDir, kid.PendingWeaponJoystick));
        }

        [Fact]
        public void DistanceAndGroundChecksMeasureFromTheFighter()
        {
            Watch("Confirm", "Confirm");
            // A null root leaves the rival on an idle tree, so it stays where Put leaves it while
            // P1's checks run.
            Give(Ai(Team.P2), null);
            // The y of BattleView's CenterCommander, which the spots below are set from.
            float god = garterexGame.Instance.BattleView.CenterCommander.transform.position.y;
            var near = new CheckDistance { CompareType = Cmp.Less, Value = 2 };
            var high = new CheckDistanceToGod { CompareType = CheckDistanceToGod.Compare.Less, Value = 5 };
            // Me sits 4 below that height and the rival 1.5 above Me: 1.5 is under the near
            // check's 2 and 4 is within the high check's 5, so both pass, while CheckGround fails
            // at this height.
            Put(Me, 0, god - 4, 0);
            Put(Rival, 0, god - 2.5f, 90);
            Assert.True(Passes(near));
            Assert.True(Passes(high));
            Assert.False(Passes(new CheckGround()));
            // On y -3 with the rival 4 away, the near check fails since 4 is not under 2, the high
            // check fails too, and CheckGround passes.
            Put(Me, 0, -3, 0);
            Put(Rival, 4, -3, 90);
            Assert.False(Passes(near));
            Assert.False(Passes(high));
            Assert.True(Passes(new CheckGround()));
        }

        [Fact]
        public void SkillStaminaAndCoinChecksReadTheFighter()
        {
            Watch("Confirm", "Confirm");
            var me = Me;
            // One check per stat; the first set of values passes all four and the second fails all
            // four, so CheckSt's 0.5 mark lies between 0.3 and 1 of MaxSt.
            var checks = new Task[] { new CheckMp(), new CheckMp { IsUlt = true }, new CheckSt { Value01 = 0.5f }, new CheckTongQian() };
            me.CurrentMp = me.MpTiers[0];
            me.CurrentUlt = 99;
            me.CurrentSt = me.MaxSt;
            me.CurrentTongQian = 1;
            Assert.All(checks, c => Assert.True(Passes(c)));
            me.CurrentMp = 0;
            me.CurrentUlt = 0;
            me.CurrentSt = me.MaxSt * 0.3f;
            me.CurrentTongQian = 0;
            Assert.All(checks, c => Assert.False(Passes(c)));
        }

        [Fact]
        public void WeaponHeadChecksFindTheRivalInLineAboveOrBelow()
        {
            Watch("Confirm", "Confirm");
            Give(Ai(Team.P2), null);
            Put(Me, 0, 2, 0);
            var head = Me.Weapon.HeadSocket.position;
            // 0.8 ahead and 0.1 below the weapon head counts for JellyJet, not Lightning; 0.5
            // ahead and 1.5 above flips both results.
            Put(Rival, head.x + 0.8f, head.y - 0.1f, 0);
            Assert.True(Passes(new CheckJellyJet()));
            Assert.False(Passes(new CheckLightning()));
            Put(Rival, head.x + 0.5f, head.y + 1.5f, 90);
            Assert.False(Passes(new CheckJellyJet()));
            Assert.True(Passes(new CheckLightning()));
            // With Me at y 2, a rival straight below at x 0 passes CheckMinoBoom, and one 2 to the
            // side fails it.
            Put(Rival, 0, -2, 90);
            Assert.True(Passes(new CheckMinoBoom()));
            Put(Rival, 2, -2, 90);
            Assert.False(Passes(new CheckMinoBoom()));
        }

        [Fact]
        public void WoodcutterChecksTheAxeAndTheStab()
        {
            Watch("Down", "Confirm", "Confirm");
            var ai = Ai(Team.P1);
            var me = ai.Pawn;
            // The cast throws unless these picks give a fighter whose Skill0 is
            // garterexSkill_Fuzi.
            var fuzi = (garterexSkill_Fuzi)me.Skill0;
            Give(Ai(Team.P2), null);
            // CheckFuzi fails with the first tier's MP alone and passes with the first two tiers'
            // sum.
            me.CurrentMp = me.MpTiers[0];
            Assert.False(Passes(new CheckFuzi()));
            me.CurrentMp = me.MpTiers[0] + me.MpTiers[1];
            Assert.True(Passes(new CheckFuzi()));
            // Pressing makes fuzi.Fuzi appear within 0.2 s, giving the Back checks below an object
            // to place.
            Give(ai, new DoAction());
            Assert.True(GameHost.Run(0.2f, () => fuzi.Fuzi));
            Put(me, -3, 2, 0);
            Put(Rival, 0, 2, 90);
            // Me at x -3, the rival at 0 and the Fuzi at (3, 2.1) puts the rival between them near
            // Me's height and passes Back; moved to (0, 5), above the rival, the Fuzi fails it.
            fuzi.Fuzi.transform.position = new Vector3(3, 2.1f, 0);
            Assert.True(Passes(new CheckFuzi { Type = CheckFuzi.CheckFuziType.Back }));
            fuzi.Fuzi.transform.position = new Vector3(0, 5, 0);
            Assert.False(Passes(new CheckFuzi { Type = CheckFuzi.CheckFuziType.Back }));

            var stab = new HasBuff { Buff = HasBuff.BuffType.Stab };
            Assert.False(Passes(stab));
            me.CurrentUlt = me.MaxUlt;
            // SetAI(me.Id) replaces the one-task tree Give left; with a full ult the fighter then
            // gains the Stab buff within 5 s.
            ai.SetAI(me.Id);
            Assert.True(GameHost.Run(5f, () => me.HasBuff<garterexBuff_Stab>()));
            Assert.True(Passes(stab));
        }

        [Fact]
        public void ActionsHoldTheirInputForTheirStayThenLetGo()
        {
            Watch("Confirm", "Confirm");
            var ai = Ai(Team.P1);
            Give(Ai(Team.P2), null);
            Put(Me, 0, 2, 0);
            Put(Rival, 3, 2, 90);
            Give(ai, new Sequence().Add(new DoAction { IsUlt = true }, new RotateWeapon()));
            // The ult press sets Down and Stay on the same frame; a frame later Down has cleared
            // while Stay holds, and 0.1 s after that Stay is gone too.
            Assert.True(ai.PendingAction1Down && ai.PendingAction1Stay);
            GameHost.Frame();
            Assert.False(ai.PendingAction1Down);
            Assert.True(ai.PendingAction1Stay);
            GameHost.Run(0.1f);
            Assert.False(ai.PendingAction1Stay);
            // Down turns the weapon clockwise toward a rival on the right, the other way toward one on the left.
            Assert.Equal(-1, ai.PendingWeaponRotateDir);
            // SignedAngle from the weapon's right to the joystick, within 1 degree: -90 with the
            // rival on the right, 90 once it is on the left.
            Assert.Equal(-90, Vector2.SignedAngle(Me.Weapon.transform.right, ai.PendingWeaponJoystick), 1.0);
            Put(Rival, -3, 2, 90);
            GameHost.Frame();
            Assert.Equal(1, ai.PendingWeaponRotateDir);
            Assert.Equal(90, Vector2.SignedAngle(Me.Weapon.transform.right, ai.PendingWeaponJoystick), 1.0);

            Put(Me, 0, 2, 0);
            Put(Rival, 0, 5, 90);
            Give(ai, new AimBody());
            // AimBody's target is the rival's position raised 0.456, taken from the weapon's own
            // position. Assert.Equal compares through Vector2.Equals, which is exact, so the
            // joystick must come out of this same sum to the last bit.
            var body = Rival.transform.position + Vector3.up * 0.456f - Me.Weapon.transform.position;
            Assert.Equal((Vector2)body.normalized, ai.PendingWeaponJoystick);
            // The rival straight above gives rotate direction 1.
            Assert.Equal(1, ai.PendingWeaponRotateDir);
            Put(Me, 0, 2, 0);
            Put(Rival, 0, -2, 0);
            Give(ai, new AimWeaponHead());
            // AimWeaponHead aims at the centre of the rival's weapon collider bounds; with the
            // rival below, the rotate direction is -1.
            var weapon = Rival.Weapon.WeaponCollider.bounds.center - Me.Weapon.transform.position;
            Assert.Equal((Vector2)weapon.normalized, ai.PendingWeaponJoystick);
            Assert.Equal(-1, ai.PendingWeaponRotateDir);
        }
    }
}
