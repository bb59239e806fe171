// The battle's prefabs: the HUD cursor, the MP bar's tier bar and the HUD spike. Art is blank.
using UnityEngine;
using UnityEngine.UI;
using static Play.Kit;

namespace Play
{
    public static partial class Assets
    {
        /// <summary>
        /// The prefab that MpBar in BattleBuilder hands to each garterexMpBar as SpriteBarPrefab;
        /// it is built once here and never placed in the scene itself.
        /// </summary>
        public static GameObject TierBar { get; private set; }
        /// <summary>
        /// The spike controller's SpikePrefab.
        /// </summary>
        public static GameObject Spike { get; private set; }

        static partial void BuildBattlePrefabs()
        {
            // No parent and placed at the origin, 1 wide and 0.1 high, with no midground.
            var tier = Bar(null, "TierBar", 0, 0, new Vector2(1, 0.1f));
            tier.BlinkEffect = Fx(tier.transform, "Blink");
            TierBar = tier.gameObject;
            // Its sprite lies along the parent's z, which the spike group turns onto the edge normal.
            var spike = Go("HudSpike");
            // The Spike layer collides only with PawnCollider (see BuildBattleManagers), so the
            // blade's collider can touch pawns and nothing else.
            spike.layer = (int)SRLayers.Spike;
            var blade = Go("Blade", spike.transform);
            blade.layer = spike.layer;
            // Turning 90 degrees about x maps the sprite's local y onto the parent's z, and the
            // 0.5 offset makes its 1-unit height run from z 0 to z 1 out of the spike's origin.
            blade.transform.localPosition = new Vector3(0, 0, 0.5f);
            blade.transform.localRotation = Quaternion.Euler(90, 0, 0);
            blade.Ink(1, 1);
            blade.Add<BoxCollider2D>();
            // The component is added last, once the blade child already exists.
            Spike = spike.Add<garterexHudSpike>().gameObject;
        }

        static GameObject BuildCursor()
        {
            var go = Go("HUDCursor");
            go.Add<RectTransform>();
            // Player 1 is drawn reddish and player 2 bluish.
            var cursor = go.Add<garterexHUDCursor>(c =>
            {
                c.Color1P = new Color(0.9f, 0.3f, 0.3f);
                c.Color2P = new Color(0.3f, 0.5f, 0.9f);
            });
            cursor.CanvasGroup = go.Add<CanvasGroup>();
            var trail = Go("Trail", go.transform);
            cursor.TrailTransform = trail.Add<RectTransform>();
            cursor.Image = trail.Add<Image>();
            return go;
        }

        /// <summary>A garterexSpriteBar with its sprites, right edge on its transform.</summary>
        public static garterexSpriteBar Bar(Transform parent, string name, float x, float y, Vector2 size, bool mid = false)
        {
            // Size is set inside init, right after the component is added; the background and
            // foreground sprites are size.x wide, and a midground exists only when mid is true.
            var bar = Go(name, parent, x, y).Add<garterexSpriteBar>(b => b.Size = size);
            bar.Background = Go("Background", bar.transform).Sprite(size.x, 1);
            bar.Foreground = Go("Foreground", bar.transform).Sprite(size.x, 1);
            if (mid)
                bar.Midground = Go("Midground", bar.transform).Sprite(size.x, 1);
            return bar;
        }

        /// <summary>
        /// The loop flag is passed through unchanged.
        /// </summary>
        public static ParticleSystem Fx(Transform parent, string name, bool loop = false)
        {
            return Ps(parent, name, false, loop);
        }
    }
}
