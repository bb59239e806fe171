// The character select part of the scene: the pawn manager with the roster, the live textures, the effect pool,
// and the select view (a grid of sockets four wide, both selectors with their anchors, the ground).
using System.Linq;
using PathologicalGames;
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        const int GridWidth = 4;

        static partial void BuildSelectManagers()
        {
            Go("PawnManager").Add<garterexPawnManager>(m =>
            {
                m.PlayerPawnPackArr = Assets.PlayerPawns;
                m.NpcPawnPackArr = Assets.NpcPawns;
                m.PawnIconPrefab = Assets.PawnIcon;
                m.BattlePawnSpawnEffect = Assets.SpawnEffect;
            });
            Go("LiveTextureSystem").Add<garterexLiveTextureSystem>();
            var pool = Go("Effect").Add<SpawnPool>();
            foreach (var effect in Assets.Effects)
                pool.AddPrefab(effect.transform);
        }

        static partial void BuildSelectView(GameObject select)
        {
            var view = select.GetComponent<garterexGame_SelectView>();
            var buttons = Assets.PlayerPawns.Select((p, i) =>
                Go("Socket" + i, select.transform, -2.25f + 1.5f * (i % GridWidth), 2.6f - 1.5f * (i / GridWidth)).Add<garterexSelectButton>()).ToArray();
            garterexSelectButton At(int i) => i >= 0 && i < buttons.Length ? buttons[i] : null;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Up = At(i - GridWidth);
                buttons[i].Down = At(i + GridWidth);
                // A row's end runs on to the next row, the last button back to the first.
                buttons[i].Left = buttons[(i + buttons.Length - 1) % buttons.Length];
                buttons[i].Right = buttons[(i + 1) % buttons.Length];
            }
            view.Sockets = buttons.Select(b => b.transform).ToArray();
            view.P1Select = Selector(select.transform, "P1Select", -1);
            view.P2Select = Selector(select.transform, "P2Select", 1);
            var ground = Go("Ground", select.transform, 0, -7.75f, false);
            ground.Sprite(24f, 7f, new Color(0.35f, 0.3f, 0.3f));
            ground.layer = (int)SRLayers.Ground;
            ground.Add<BoxCollider2D>(c => c.size = new Vector2(24f, 7f));
            view.Ground = ground.transform;
        }

        // One side's selector; side is -1 (left, P1) or 1 (right, P2). The name boards are templates the selector clones.
        static Transform Selector(Transform parent, string name, float side)
        {
            var sel = Go(name, parent).Add<garterexSelector>();
            var t = sel.transform;
            sel.SelectMark = InkChild(t, "SelectMark", 0, 0, 1.6f, 1.6f).transform;
            sel.ConfirmMarkPrefab = Assets.ConfirmMark;
            sel.PawnPosSocketArr = new[] { Go("PawnPos0", t, 7f * side, -3.5f).transform, Go("PawnPos1", t, 5f * side, -3.5f).transform };
            sel.NameBoardRendererVertical = Go("NameBoardVertical", t, 8f * side, 1.5f, false).Sprite(0.8f, 3f);
            sel.NameBoardRendererHorizontal = Go("NameBoardHorizontal", t, 5.8f * side, 4f, false).Sprite(3f, 0.8f);
            sel.ReadyRenderer = Go("Ready", t, 5.5f * side, 1.5f, false).Sprite(3f, 1.2f);
            sel.LockRenderer = Go("Lock", t, 5.5f * side, 1.5f, false).Sprite(1.5f, 1.5f);
            sel.PendingWeaponSocketVertical = Socket(t, "PendingWeaponVertical", 7f * side, 0f, side);
            sel.PendingWeaponSocketHorizontal = Socket(t, "PendingWeaponHorizontal", 7.5f * side, 1.5f, side);
            sel.PendingSkillSocket = Go("PendingSkill", t, 4.2f * side, 1.5f).transform;
            return t;
        }

        // A weapon's place in the preview, tilted 45 degrees up and away from the middle, as a pawn holds it.
        static Transform Socket(Transform parent, string name, float x, float y, float side)
        {
            var t = Go(name, parent, x, y).transform;
            t.localRotation = Quaternion.Euler(0, 0, side < 0 ? 45 : 135);
            return t;
        }
    }
}
