// Character select through the built game, from the menu to Battle, and the rules they rest on.
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Tests.GameFlow;

namespace Tests
{
    public class SelectTests
    {
        /// <summary>
        /// Read through the game singleton on every access, so each test sees the select view of
        /// the game instance it is running now.
        /// </summary>
        static garterexGame_SelectView View => garterexGame.Instance.SelectView;
        static garterexPawnManager Manager => garterexPawnManager.Instance;
        /// <summary>
        /// The last index in Assets.PlayerPawns, which the tests treat as the locked fighter; with
        /// n fighters it is n - 1.
        /// </summary>
        static int Locked => Assets.PlayerPawns.Length - 1;

        /// <summary>
        /// Searches socket i and its children for the icon; GetComponentInChildren gives null when
        /// there is none, which the intro test checks against.
        /// </summary>
        static garterexPawnIcon Icon(int i) => View.Sockets[i].GetComponentInChildren<garterexPawnIcon>();

        // The picked pawns (with a weapon; the previews have none) standing on one side of the view.
        static garterexPawn[] Picked(bool p1) => Object.FindObjectsOfType<garterexPawn>()
            .Where(p => p.Weapon && p.transform.position.x < View.transform.position.x == p1).ToArray();

        [Fact]
        public void IntroShowsAnIconPerFighterWithLiveTexturesAndPreviews()
        {
            ToSelect(1);
            int n = Assets.PlayerPawns.Length;
            var items = garterexLiveTextureSystem.Instance.AllItem;
            Assert.All(Enumerable.Range(0, n), i => Assert.NotNull(Icon(i)));
            Assert.Equal(new[] { "On", "Off", "Off", "On" }, Enumerable.Range(0, 4).Select(i => Icon(i).CurrentState.ToString()));
            Assert.Equal(garterexPawnIcon.State.Lock, Icon(Locked).CurrentState);
            Assert.Equal(n, items.Count);
            Assert.Equal("Head Camera", items[0].Camera.name);
            // Assert.Same checks that the first icon's material shows the very render texture the
            // first live item draws into.
            Assert.Same(items[0].Rt, Icon(0).IconRenderer.material.mainTexture);
            // Previews are counted by their parked height of exactly -999 and their kinematic
            // bodies, and there must be one per fighter; Picked never sees them because they carry
            // no weapon.
            Assert.Equal(n, Object.FindObjectsOfType<garterexPawn>().Count(p => p.transform.position.y == -999f && p.Rigidbody.isKinematic));
            Assert.True(View.Ground.gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SingleModeBindsOnlyTheConfirmingDeviceToItsSide()
        {
            // In single mode only the device that confirmed (device 1 here) gets a player inputer,
            // and it lands on the second side.
            ToSelect(0, device: 1);
            Assert.True(Sel2.Inited);
            Assert.False(Sel1.Inited);
            Assert.Equal(new[] { "SelectorInputer 1" }, Object.FindObjectsOfType<garterexSelectorInputer_Player>().Select(x => x.name));
            Assert.True(Sel2.SelectMark.gameObject.activeSelf);
            Assert.Equal(View.Sockets[3].position, Sel2.SelectMark.position);
            // Device 0 is bound to nothing, so its Left leaves Sel2 on 3, while device 1's Left
            // moves it from 3 to 2.
            Press(0, "Left");
            Assert.Equal(3, Sel2.CurrentButton.Index);
            Press(1, "Left");
            Assert.Equal(2, Sel2.CurrentButton.Index);
        }

        [Fact]
        public void SelectorFollowsTheLinksAndPicksTwoFightersWithTheirWeapons()
        {
            ToSelect(1);
            Assert.Equal(2, Object.FindObjectsOfType<garterexSelectorInputer_Player>().Length);
            Press(0, "Down", "Right");
            // Down then Right from the starting index 0 lands on 5.
            Assert.Equal(5, Sel1.CurrentButton.Index);
            Press(0, "Confirm");
            // A confirm stores the pick as result 0 and moves the cursor on by one, here from 5 to
            // 6.
            Assert.Equal((5, 6), (Sel1.GetResultIndex0(), Sel1.CurrentButton.Index));
            var pawn = Picked(true).Single();
            Assert.Equal(5, pawn.Id);
            // The picked pawn must stand within half a unit, along x, of the first pawn socket.
            Assert.InRange(pawn.transform.position.x - Sel1.PawnPosSocketArr[0].position.x, -0.5f, 0.5f);
            Press(0, "Confirm");
            Assert.True(Sel1.IsSelectComplete());
            Assert.Equal(6, Sel1.GetResultIndex1());
            // Once both picks are made no cursor remains; CurrentButton is null and the ready
            // marker is shown.
            Assert.Null(Sel1.CurrentButton);
            Assert.True(Sel1.ReadyRenderer.gameObject.activeSelf);
            Assert.Contains("Change", AudioController.Played);
            Assert.Contains("Confirm", AudioController.Played);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void NoSideCanPickTheSameFighterTwice()
        {
            ToSelect(1);
            // From a row's right end the cursor runs on to the next row.
            Press(1, "Confirm", "Confirm");
            // Sel2 starts on 3; each confirm takes the cursor's fighter and steps it on, so its
            // picks are 3 then 4.
            Assert.Equal((3, 4), (Sel2.GetResultIndex0(), Sel2.GetResultIndex1()));
            // Up onto the first pick with nothing beyond keeps the cursor where it is.
            Press(0, "Confirm", "Down", "Left", "Up");
            Assert.Equal(4, Sel1.CurrentButton.Index);
        }

        [Fact]
        public void LockedFighterCannotBePicked()
        {
            ToSelect(1);
            Press(0, "Down", "Down", "Right");
            Assert.Equal(Locked, Sel1.CurrentButton.Index);
            Assert.True(Sel1.LockRenderer.gameObject.activeSelf);
            Assert.Equal(garterexPawnIcon.State.Lock, Icon(Locked).CurrentState);
            Press(0, "Confirm");
            // -1 is the no-pick value; the locked fighter's confirm still plays the Confirm sound
            // but stores nothing.
            Assert.Equal(-1, Sel1.GetResultIndex0());
            Assert.Contains("Confirm", AudioController.Played);
        }

        [Fact]
        public void CancelUndoesOnlyTheFirstPick()
        {
            ToSelect(1);
            Press(0, "Confirm", "Cancel");
            // Cancel after one pick clears result 0 back to -1, returns the cursor to 0 and
            // removes the picked pawn.
            Assert.Equal((-1, 0), (Sel1.GetResultIndex0(), Sel1.CurrentButton.Index));
            Assert.Empty(Picked(true));
            Press(0, "Confirm", "Confirm", "Cancel");
            // After both picks Cancel changes nothing; both results stay 0 and 1.
            Assert.True(Sel1.IsSelectComplete());
            Assert.Equal((0, 1), (Sel1.GetResultIndex0(), Sel1.GetResultIndex1()));
        }

        [Fact]
        public void AiPicksTwoDifferentFightersForTheOtherSideFacingAsP1()
        {
            ToSelect(0, device: 1);
            Press(1, "Confirm", "Left", "Confirm");
            Assert.True(Sel2.IsSelectComplete());
            Assert.True(Sel1.Inited);
            Assert.Equal("SelectorInputer Ai", Object.FindObjectOfType<garterexSelectorInputer_Ai>().name);
            Assert.True(GameHost.Run(4f, () => Sel1.IsSelectComplete()));
            var ai = Manager.P1SelectPawnIndexList;
            // Device 1 took 3, moved Left to 2 and took it, so P2's list keeps the order of the
            // picks.
            Assert.Equal(new[] { 3, 2 }, Manager.P2SelectPawnIndexList);
            Assert.Equal(2, ai.Distinct().Count());
            // The AI only has to pick two different indices in 0..3; which ones is not fixed.
            Assert.All(ai, i => Assert.InRange(i, 0, 3));
            Assert.All(Picked(true), p => Assert.False(p.Presentation.FaceLeftOrRight));
            Assert.Equal(2, Picked(true).Length);
        }

        [Fact]
        public void WatchHandsTheSamePlayerToTheOtherSide()
        {
            ToSelect(2);
            Press(0, "Confirm", "Confirm");
            Assert.True(Sel2.Inited);
            // In watch mode the same device 0 that finished side 1 now drives Sel2, whose cursor
            // starts on 3.
            Assert.Equal(3, Sel2.CurrentButton.Index);
            Press(0, "Confirm", "Left", "Confirm");
            Assert.Equal(new[] { 0, 1 }, Manager.P1SelectPawnIndexList);
            Assert.Equal(new[] { 3, 2 }, Manager.P2SelectPawnIndexList);
            Assert.Null(Object.FindObjectOfType<garterexSelectorInputer_Ai>());
        }

        [Fact]
        public void ExitHandsThePicksToBattleAndClearsSelect()
        {
            ToSelect(1);
            Press(0, "Confirm", "Confirm");
            // From 3, Left and Confirm take 2, then Left and Confirm take 1, giving P2 the list 2,
            // 1.
            Press(1, "Left", "Confirm", "Left", "Confirm");
            // Pawns, icons and live items are captured before leaving select so they can be
            // checked for destruction afterwards.
            var pawns = Object.FindObjectsOfType<garterexPawn>();
            var icons = Object.FindObjectsOfType<garterexPawnIcon>();
            var items = garterexLiveTextureSystem.Instance.AllItem.ToArray();
            Assert.Empty(EngineHost.Errors);
            Assert.True(GameHost.Run(5f, () => garterexGame.Instance.IsInBattleState()));
            Assert.Equal(new[] { 0, 1 }, Manager.P1SelectPawnIndexList);
            Assert.Equal(new[] { 0, 0 }, Manager.P1SelectPawnSkinList);
            Assert.Equal(new[] { 2, 1 }, Manager.P2SelectPawnIndexList);
            // Fighter 1 is held by both sides; P2's copy carries skin 1 while every other pick has
            // skin 0.
            Assert.Equal(new[] { 0, 1 }, Manager.P2SelectPawnSkinList);
            // Unity finishes a Destroy at the end of the frame, so one more frame passes before
            // the captured objects are checked.
            GameHost.Frame();
            // A destroyed Unity object compares as false, which is what Assert.False tests here.
            Assert.All(pawns, p => Assert.False(p));
            Assert.All(icons, i => Assert.False(i));
            Assert.All(items, i => Assert.False(i.Camera));
            // The live-texture system must hold none of the items it held in select.
            Assert.Empty(items.Intersect(garterexLiveTextureSystem.Instance.AllItem));
            Assert.False(View.gameObject.activeSelf);
        }
    }
}
