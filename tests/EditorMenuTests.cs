// The editor helpers: each [ContextMenu] item run through Kit.Menu as the editor runs it, on the built
// scene's objects or on objects placed as the editor user would; the set-up helpers the builder ran, checked in the scene.
using System;
using System.IO;
using System.Linq;
using EvroVel.Tool;
using Play;
using UnityEngine;
using Xunit;
using static Play.Kit;
using static Tests.GameFlow;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Tests that need fighters, the battle view or P1/P2 call ToBattle and run the host for a
    /// second first; the rest only need Started. Each test checks one menu item's visible result on
    /// the scene objects.
    /// </summary>
    public class EditorMenuTests
    {
        /// <summary>
        /// Read through the singleton on every use, so it always gives the battle view of the game
        /// the current test started.
        /// </summary>
        static garterexGame_BattleView View => garterexGame.Instance.BattleView;

        /// <summary>
        /// Passing false for worldPositionStays keeps the prefab's own local position, rotation and
        /// scale relative to the parent.
        /// </summary>
        static GameObject Place(GameObject prefab, Transform parent)
        {
            var go = Object.Instantiate(prefab, parent, false);
            // Unity appends "(Clone)" to instantiated names; restoring the prefab name keeps the
            // name checks in the photo test matching the prefab names.
            go.name = prefab.name;
            return go;
        }

        // Rounded to 0.01, without negative zeros.
        static Vector3 Rounded(Vector3 v) => new Vector3(Rounded(v.x), Rounded(v.y), Rounded(v.z));
        /// <summary>
        /// Math.Round works in double and rounds midpoints to even; adding 0f turns a rounded -0
        /// into +0, because -0 + +0 is +0 under IEEE rules.
        /// </summary>
        static float Rounded(float f) => (float)Math.Round(f, 2) + 0f;

        [Fact]
        public void LogStateLogsTheActiveStateTree()
        {
            Started();
            Menu(garterexGame.Instance, "LogState");
            // The newest log line names the active chain from the machine down to its leaf state,
            // joined by " > ".
            Assert.Equal("garterexGameStateMachine > garterexGameState_Menu", EngineHost.Log.Last());
        }

        [Fact]
        public void SetupAllNodeGaveEachClockItsAncestorValves()
        {
            Started();
            var tree = TimeScaleTree.Instance;
            // The tree's own object has no inter node, while exactly four child nodes sit below
            // it.
            Assert.Null(tree.GetComponent<TimeScaleTreeInterNode>());
            Assert.Equal(4, tree.GetComponentsInChildren<TimeScaleTreeChildNode>().Length);
            // Ancestor order is compared exactly: the nearest valve comes first, so General sees
            // GamePlay and then Root, while Pause hangs directly under Root.
            Assert.Equal(new[] { tree.GamePlay, tree.Root }, tree.General.ParentNodeList);
            Assert.Equal(new[] { tree.Root }, tree.Pause.ParentNodeList);
        }

        [Fact]
        public void SetupInEditorFoundThePawnsParts()
        {
            Started();
            var pawn = Assets.PlayerPawns[0].Pawn;
            // The presentation is looked up by path, so these checks also fail if the
            // SortingGroup/Presentation nesting changes.
            var look = pawn.transform.Find("SortingGroup/Presentation").GetComponent<a3PawnPresentation>();
            // Hands is expected to be the object named WeaponSocket; the other five fields carry
            // their own names.
            Assert.Equal(new[] { "Mouth", "WeaponSocket", "HeadIconSocket", "Hat", "Head", "Body" },
                new[] { pawn.Mouth, pawn.Hands, pawn.HeadIconSocket, pawn.Hat, pawn.Head, pawn.Body }.Select(t => t.name));
            // Mouth must be found under Head, not beside it.
            Assert.Same(pawn.Head, pawn.Mouth.parent);
            Assert.Same(look.HatRenderer.transform, pawn.Hat);
            Assert.Equal(new[] { pawn.Hat, pawn.Head, pawn.Body }, new[] { look.Hat, look.Head, look.Body });
        }

        [Fact]
        public void ApplyColliderGripRootAndHeadSocketLaidOutTheWeapon()
        {
            Started();
            // The fifth player pawn's weapon prefab is the one whose layout the builder set up.
            var weapon = Assets.PlayerPawns[4].Config.WeaponPrefab.transform;
            var part = weapon.Find("ColliderPart");
            // ColliderPart holds exactly these two children, in this order.
            Assert.Equal(new[] { "WeaponCollider", "GripCollider" }, Enumerable.Range(0, part.childCount).Select(i => part.GetChild(i).name));
            Assert.Equal(weapon.Find("AnimatedPart/Weapon").localPosition, part.Find("WeaponCollider").localPosition);
            Assert.Equal(new Vector2(0.7f, 0.15f), part.Find("WeaponCollider").GetComponent<PolygonCollider2D>().points[2]);
            Assert.Equal(new Vector2(0.6f, 0.15f), part.Find("GripCollider").GetComponent<CapsuleCollider2D>().size);
            // The colliders were moved off the animated sprites, so Weapon and Grip keep none,
            // while GripRoot keeps a sprite.
            Assert.Null(weapon.Find("AnimatedPart/Weapon").GetComponent<Collider2D>());
            Assert.Null(weapon.Find("AnimatedPart/Grip").GetComponent<Collider2D>());
            Assert.NotNull(weapon.Find("AnimatedPart/Grip/GripRoot").GetComponent<SpriteRenderer>());
            var blade = part.Find("WeaponCollider").GetComponent<Collider2D>().bounds.center;
            // HeadSocket ends up 0.2 world units to the right of the blade collider's bounds
            // centre; rounding to 0.01 absorbs float noise.
            Assert.Equal(Rounded(blade + new Vector3(0.2f, 0, 0)), Rounded(weapon.Find("HeadSocket").position));
        }

        [Fact]
        public void RecordColorSchemeKeptTheArenaColorsOfEachTake()
        {
            Started();
            // Only the first arena is checked: it holds two recorded takes, a pale one and a dark
            // one.
            var schemes = garterexBattleFieldManager.Instance.AllBattleField[0].GetComponent<garterexBattleField>().ColorSchemeList;
            Assert.Equal(2, schemes.Count);
            Assert.Equal(new[] { "Sky", "Hill" }, schemes[1].RendererAndColor.Select(p => p.Renderer.name));
            Assert.Equal(new Color(0.8f, 0.85f, 0.9f), schemes[0].RendererAndColor[0].Color);
            Assert.Equal(new Color(0.1f, 0.1f, 0.25f), schemes[1].RendererAndColor[0].Color);
            Assert.Equal(Color.white, schemes[0].PawnAmbientColor);
        }

        [Fact]
        public void RefreshSpikesPutSpikesOnTheBarsOpenEdges()
        {
            Started();
            var spikes = garterexHudSpikeController.Instance;
            Assert.Equal(spikes.TargetCollider.Select(p => p.Collider.transform), spikes.AllSpikeGroup.Select(g => g.transform.parent));
            // For the count check below, an HP box's open edges run 0.4 + 8 + 0.4 = 8.8 units and
            // 8.8 / 0.18 ≈ 48.9 gives 48 spikes; a stamina box gives 3.4 / 0.18 ≈ 18.9, so 18. The
            // list alternates HP and stamina in target order.
            Assert.All(spikes.AllSpikeGroup, g => Assert.True(g.gameObject.layer == (int)SRLayers.Spike && g.GetComponent<Rigidbody2D>().isKinematic));
            // Right, bottom and left edges at one spike per 0.18: HP boxes 8 x 0.4, stamina boxes 3 x 0.2.
            Assert.Equal(new[] { 48, 18, 48, 18 }, spikes.AllSpikeGroup.Select(g => g.AllSpikes.Count));
        }

        [Fact]
        public void DieStopsThePawnAndLetsItsPartsFall()
        {
            ToBattle();
            GameHost.Run(1f);
            var pawn = P1;
            Menu(pawn, "Die");
            // Dying turns off the body simulation and the weapon joint, so the weapon is no longer
            // held.
            Assert.False(pawn.Alive || pawn.Rigidbody.simulated || pawn.Weapon.Joint.enabled);
            Assert.All(pawn.GetComponentsInChildren<a3Collider>(), c => Assert.False(c.Collider.enabled));
            // The head gets its own simulated body, so it falls on its own.
            Assert.True(pawn.Head.GetComponent<Rigidbody2D>().simulated);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void HitBackExplosionPushesBothPawnsAwayAfterItsChargeAndGoes()
        {
            ToBattle();
            GameHost.Run(1f);
            // The spawn effect prefab carries the explosion component that is tested here.
            var blast = Object.Instantiate(Assets.SpawnEffect).GetComponent<garterexHitBackExplosion>();
            // Placed halfway between the fighters, so the push sends each one away from the other.
            blast.transform.position = (P1.transform.position + P2.transform.position) / 2;
            Menu(blast, "Do");
            Assert.True(blast.ChargingEffect.isPlaying);
            // The charge must end within 1.1 seconds: by then the change-over effect plays and the
            // charging effect has stopped.
            GameHost.Run(1.1f, () => blast.ChangeOverEffect.isPlaying);
            Assert.False(blast.ChargingEffect.isPlaying);
            Assert.True(P1.HasBuff<garterexBuff_IgnoreInput>() && P2.HasBuff<garterexBuff_IgnoreInput>());
            Assert.True(P1.Rigidbody.velocity.x < 0 && P1.Rigidbody.velocity.y > 0 && P2.Rigidbody.velocity.x > 0);
            GameHost.Run(2.1f);
            // Unity's bool conversion is false for a destroyed object, so this checks that the
            // blast removed itself within the next 2.1 seconds.
            Assert.False(blast);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void MpBarRefreshRebuildsAndLaysOutItsTiers()
        {
            ToBattle();
            GameHost.Run(1f);
            var bar = View.P1MpBar;
            // Three tiers of widths 1, 0.5 and 0.5 with the Keep cost type, tier 0 enabled first
            // and the disabled part starting at 0.4.
            bar.WidthArr = new[] { 1f, 0.5f, 0.5f };
            bar.CostType = garterexSkill.CostType.Keep;
            bar.FirstEnableTierIndex = 0;
            bar.FirstDisableTierValue01 = 0.4f;
            Menu(bar, "Refresh");
            var tiers = bar.GetComponentsInChildren<garterexSpriteBar>();
            // The tiers step 0.2 to the left each: -0.05, -0.25, -0.45.
            Assert.Equal(new[] { -0.05f, -0.25f, -0.45f }, tiers.Select(t => Rounded(t.transform.localPosition.x)));
            // The first tier is full, the second is filled to the 0.4 threshold, and the third is
            // empty.
            Assert.Equal(new[] { 1f, 0.4f, 0f }, tiers.Select(t => t.Value01));
            // Only the last tier is shorter, 0.1 against 0.12.
            Assert.Equal(new[] { 0.12f, 0.12f, 0.1f }, tiers.Select(t => t.Size.y));
            Assert.Equal(new[] { 1f, 0.5f, 0.5f }, tiers.Select(t => t.Size.x));
        }

        [Fact]
        public void TongQianBarTestLaysOutThirtyCoinsInRowsOfTwelve()
        {
            ToBattle();
            GameHost.Run(1f);
            var bar = View.P1TongQianBar;
            Menu(bar, "Test");
            // Every child except the template counts as a coin, including inactive ones, so
            // indexes follow child order.
            var coins = Enumerable.Range(0, bar.transform.childCount).Select(i => bar.transform.GetChild(i).gameObject)
                .Where(c => c != bar.Template).ToArray();
            Assert.False(bar.Template.activeSelf);
            Assert.Equal(30, coins.Count(c => c.activeSelf));
            var origin = bar.Template.transform.position;
            // The second coin sits 0.325 to the left of the template.
            Assert.Equal(Rounded(origin + new Vector3(-0.325f, 0, 0)), Rounded(coins[1].transform.position));
            // Coin 13 is the second coin of row two, since index 12 starts a new row of twelve. It
            // sits one row, 0.325, below coin 1.
            Assert.Equal(Rounded(origin + new Vector3(-0.325f, -0.325f, 0)), Rounded(coins[13].transform.position));
            // The newest coin starts at double size and settles to 1 within 0.6 seconds.
            Assert.Equal(2f, coins[29].transform.localScale.x, 2);
            GameHost.Run(0.6f);
            Assert.Equal(1f, coins[29].transform.localScale.x, 2);
            // Under a scaled parent a new coin keeps the template's size.
            bar.transform.localScale = Vector3.one * 2;
            // Refresh(31) adds one coin beyond the thirty shown by Test. After the same settle
            // time, it must match the template's local scale despite the doubled parent.
            bar.Refresh(31);
            GameHost.Run(0.6f);
            Assert.Equal(bar.Template.transform.localScale, bar.transform.GetChild(bar.transform.childCount - 1).localScale);
        }

        [Fact]
        public void HexAndCubeArrangeTheDiceFaces()
        {
            Started();
            var dice = Object.Instantiate(Assets.PlayerPawns[1].Config.WeaponPrefab).GetComponentInChildren<garterexDiceHead>();
            Menu(dice, "Hex");
            // Hex puts the six faces on a circle of radius 0.5 in the y-z plane, 60 degrees apart:
            // i = 0 gives (0, 0, -0.5) and i = 1 gives (0, 0.43, -0.25) after rounding.
            Assert.Equal(Enumerable.Range(0, 6).Select(i => Rounded(new Vector3(0, 0.5f * MathF.Sin(i * MathF.PI / 3), -0.5f * MathF.Cos(i * MathF.PI / 3)))),
                dice.Number.Select(n => Rounded(n.localPosition)));
            Menu(dice, "Cube");
            // Cube puts each face 0.5 along an axis, in the order back, up, left, right, down,
            // forward.
            Assert.Equal(new[] { Vector3.back, Vector3.up, Vector3.left, Vector3.right, Vector3.down, Vector3.forward }.Select(v => Rounded(v * 0.5f)),
                dice.Number.Select(n => Rounded(n.localPosition)));
        }

        [Fact]
        public void PackAppliesEachSkinToTheRenderersAndTheirInk()
        {
            Started();
            var look = Object.Instantiate(Assets.PlayerPawns[0].Pawn).Presentation;
            Menu(look, "Pack1");
            // A frame is run before the colours are read.
            GameHost.Frame();
            Assert.Equal(new[] { look.Skin1.HatColor, look.Skin1.HeadColor, look.Skin1.BodyColor },
                new[] { look.HatRenderer.color, look.HeadRenderer.color, look.BodyRenderer.color });
            Menu(look, "Pack0");
            GameHost.Frame();
            Assert.Equal(look.Skin0.HeadColor, look.HeadRenderer.color);
        }

        [Fact]
        public void TakePhotoWritesAPictureOfEachModelAndEachSkin()
        {
            Started();
            var rig = new GameObject("PhotoRig");
            var photo = rig.AddComponent<garterexTakePhoto>();
            photo.Ph = new GameObject("Printscreen").AddComponent<PrintscreenHelper>();
            photo.Ph.Width = 64;
            photo.Ph.Height = 36;
            var weapon = Assets.PlayerPawns[4].Config.WeaponPrefab;
            // Each player pawn and the fifth pawn's weapon is placed under the rig, with the
            // weapon last.
            photo.AllModel = Assets.PlayerPawns.Select(p => p.Pawn.gameObject).Append(weapon).Select(m => Place(m, rig.transform)).ToArray();
            // Do writes its pictures relative to the working directory, so that directory is
            // pointed at a fresh temporary folder. It is restored in finally, so a throwing Do
            // cannot leave other tests writing there.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                Menu(photo, "Do");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            // Each pawn gives two pictures, one per skin (_0 and _1), and the weapon gives one.
            var expected = Assets.PlayerPawns.SelectMany(p => new[] { p.Pawn.name + "_0.png", p.Pawn.name + "_1.png" }).Append(weapon.name + ".png");
            var files = Directory.GetFiles(dir).OrderBy(f => f).ToArray();
            Assert.Equal(expected.OrderBy(f => f), files.Select(Path.GetFileName));
            // PNG bytes 16 to 23 hold the IHDR width and height as big-endian 32-bit integers,
            // here 64 and 36, matching the helper's size.
            Assert.All(files, f => Assert.Equal(new byte[] { 0, 0, 0, 64, 0, 0, 0, 36 }, File.ReadAllBytes(f)[16..24]));
            // Afterwards only the last model, the weapon, is left active.
            Assert.Equal(new[] { weapon.name }, photo.AllModel.Where(m => m.activeSelf).Select(m => m.name));
            Assert.Equal(new Vector3(0, 0, 5), photo.AllModel[0].transform.localPosition);
            // The first pawn is left on skin 1, the second skin taken.
            Assert.Equal(1, photo.AllModel[0].GetComponentInChildren<a3PawnPresentation>(true).CurrentSkinIndex);
            Directory.Delete(dir, true);
        }
    }
}
