// The battle's part of the scene: the HUD of the battle view (bars, icons, markers, banners, the round clock) held on
// screen by three commanders, the sockets and the ground under the Battle object, the moment effects, the event
// queue, the HUD spikes and the layers that collide. P1 plays on the left. Bars keep their right edge on their
// transform; "P1Hp"/"P2Hp" are the HP bars and "P1Mp"/"P2Mp" the stamina bars, which hold the MP tiers.
using System.Collections.Generic;
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Created in BuildBattleManagers and given its targets in BuildBattleView, so the managers
        /// have to be built first.
        /// </summary>
        static garterexHudSpikeController s_Spikes;

        static partial void BuildBattleManagers()
        {
            // Both lists start empty.
            s_Spikes = Go("HudSpikeController").Add<garterexHudSpikeController>(c =>
            {
                c.SpikePrefab = Assets.Spike;
                c.Target = new List<garterexPawn>();
                c.AllSpikeGroup = new List<garterexHudSpikeGroup>();
            });
            var moment = Go("MomentEffectController").Add<garterexMomentEffectController>();
            moment.TextGo = Go("Text", moment.transform);
            InkChild(moment.TextGo.transform, "Ult", 0, 1, 3, 1);
            moment.DieText = Go("DieText", moment.transform).Add<garterexMomentDieText>();
            moment.DieText.Name = Go("Name", moment.DieText.transform, 0, 0.5f).Sprite(1, 3);
            moment.DieText.Zu = Go("Zu", moment.DieText.transform, 1, -0.5f).Sprite(1, 1);
            moment.ChargingEffect = Assets.Fx(moment.transform, "Charging", true);
            moment.ExplosionEffect = Assets.Fx(moment.transform, "Explosion");
            Go("BattleEventControlCenter").Add<garterexBattleEventControlCenter>();
            // The project's collision matrix: all layers collide, but spikes touch pawns only, and props, which are shot
            // from inside a weapon's blade, pass through weapons.
            for (int layer = 0; layer < 32; layer++)
                Physics2D.IgnoreLayerCollision((int)SRLayers.Spike, layer, layer != (int)SRLayers.PawnCollider);
            // The loop above already made Spike ignore Spike; this call passes no flag, so the
            // pair is ignored.
            Physics2D.IgnoreLayerCollision((int)SRLayers.Prop, (int)SRLayers.WeaponCollider);
        }

        /// <summary>
        /// Expects battle to already carry garterexGame_BattleView; everything made here hangs
        /// under battle's transform.
        /// </summary>
        static partial void BuildBattleView(GameObject battle)
        {
            var view = battle.GetComponent<garterexGame_BattleView>();
            var t = battle.transform;
            // The index order 0 = P1, 1 = P2, 2 = centre matches hud[] and the commander loop
            // below.
            var commanders = new[] { Go("P1Commander", t, -6, 6), Go("P2Commander", t, 6, 6), Go("CenterCommander", t, 0, 6.8f) };
            var hud = new[] { new List<Transform>(), new List<Transform>(), new List<Transform>() };
            // Gathers the colliders of both players' HP and stamina bars, four in all, for the
            // spike controller.
            var spiked = new List<garterexHudSpikeController.Pack>();
            for (int p = 0; p < 2; p++)
            {
                bool p1 = p == 0;
                // s mirrors x for P1 (negative) and P2 (positive); edge is the HP bar's right
                // edge, so with a width of 8, P1's bar spans -9.5 to -1.5 and P2's spans 1.5 to
                // 9.5.
                float s = p1 ? -1 : 1, edge = p1 ? -1.5f : 9.5f;
                string n = p1 ? "P1" : "P2";
                var hp = Assets.Bar(t, n + "Hp", edge, 6.6f, new Vector2(8, 0.4f), true);
                // Width 3: P1's right edge is at -1.5 (span -4.5 to -1.5) and P2's is at 4.5 (span
                // 1.5 to 4.5), mirroring each other about x 0.
                var st = Assets.Bar(t, n + "Mp", p1 ? edge : 4.5f, 6.1f, new Vector2(3, 0.2f));
                // The tier bar sits 0.4 below the stamina bar's transform.
                var mp = MpBar(st.transform, n + "MpBar", 0, -0.4f);
                foreach (var bar in new[] { hp, st })
                {
                    bar.gameObject.Add<Rigidbody2D>(r => r.bodyType = RigidbodyType2D.Kinematic);
                    // The offset of -width/2 keeps the box to the left of the right edge; for the
                    // HP bar the size is 8 and the offset -4, so it covers local x -8 to 0.
                    var box = bar.gameObject.Add<BoxCollider2D>(c => { c.size = bar.Size; c.offset = new Vector2(bar.Size.x * -0.5f, 0); });
                    bar.gameObject.layer = (int)SRLayers.Hud;
                    spiked.Add(new garterexHudSpikeController.Pack { Collider = box, Up = false });
                }
                var ult = Go(n + "UltBar", t, 11 * s, 3.5f).Add<garterexUltBar>(u => u.ThresholdMinMax = new Vector2(0, 2));
                ult.Progress = Go("Progress", ult.transform).Sprite(0.3f, 2);
                ult.ThresholdMark = Go("ThresholdMark", ult.transform).Sprite(0.5f, 0.05f);
                ult.ThresholdBlinkEffect = Assets.Fx(ult.transform, "Blink");
                ult.ProgressBlinkEffectMask = Go("BlinkMask", ult.transform).Add<SpriteMask>();
                var icon = Go(n + "Icon", t, 11.5f * s, 5.8f).Add<garterexBattleIcon>();
                icon.IconSocketArr = new Transform[3];
                // Socket 0 sits on the icon at full size; sockets 1 and 2 sit at x 1.3·s and
                // 2.2·s, 0.3 lower and at 0.6 scale, so for P1 they trail to the left.
                // Assets.PawnIcon has to exist already, since Assets.Build runs before the scene.
                for (int i = 0; i < 3; i++)
                {
                    var socket = Go("Socket" + i, icon.transform, i == 0 ? 0 : (0.4f + 0.9f * i) * s, i == 0 ? 0 : -0.3f);
                    socket.transform.localScale = Vector3.one * (i == 0 ? 1 : 0.6f);
                    Object.Instantiate(Assets.PawnIcon, socket.transform, false).name = "Icon";
                    icon.IconSocketArr[i] = socket.transform;
                }
                // 0.3 to the left of the HP bar's right edge.
                var coins = Go(n + "TongQianBar", t, p1 ? -1.8f : 9.2f, 5.2f).Add<garterexTongQianBar>();
                coins.Template = InkChild(coins.transform, "Coin", 0, 0, 0.3f, 0.3f).gameObject;
                // This order (hp, stamina, ult, icon, coins) gives each item its index j in the
                // commander's RandomTimeMinMax.
                hud[p].AddRange(new[] { hp.transform, st.transform, ult.transform, icon.transform, coins.transform });

                var follow = Go(n + "Follow", t);
                InkChild(follow.transform, "Arrow", 0, 0, 0.3f, 0.3f);
                var mpFollow = MpBar(follow.transform, n + "MpBarFollow", 0, 0.5f);
                var team = Go(n + "Team", t);
                InkChild(team.transform, "Label", 0, 0, 0.6f, 0.4f);
                // Starts inactive.
                var win = Go(n + "WinResult", t, 0, 2, false);
                InkChild(win.transform, "Win", 0, 0, 6, 2);
                var sockets = new Transform[3];
                // At x 10, 11.5 and 13, times s, all at y -3.5.
                for (int i = 0; i < 3; i++)
                    sockets[i] = Go(n + "Waiting" + i, t, (10 + 1.5f * i) * s, -3.5f).transform;
                // Spawn at x ±4 and assist at x ±6, outward from the centre for each side.
                var spawn = Go(n + "SpawnSocket", t, 4 * s, -1).transform;
                var assist = Go(n + "AssistSocket", t, 6 * s, 0).transform;
                if (p1)
                {
                    view.P1HpBar = hp; view.P1StBar = st; view.P1MpBar = mp; view.P1MpBarFollow = mpFollow; view.P1UltBar = ult;
                    view.P1Icon = icon; view.P1TongQianBar = coins; view.P1Follow = follow.transform; view.P1Team = team.transform;
                    view.P1WinResult = win.transform; view.P1WaitingPosSocket = sockets; view.P1SpawnSocket = spawn; view.P1AssistSocket = assist;
                }
                else
                {
                    view.P2HpBar = hp; view.P2StBar = st; view.P2MpBar = mp; view.P2MpBarFollow = mpFollow; view.P2UltBar = ult;
                    view.P2Icon = icon; view.P2TongQianBar = coins; view.P2Follow = follow.transform; view.P2Team = team.transform;
                    view.P2WinResult = win.transform; view.P2WaitingPosSocket = sockets; view.P2SpawnSocket = spawn; view.P2AssistSocket = assist;
                }
            }

            // The round clock, which runs only while the battle is shown.
            var timer = Go("HudTimer", t, 0, 6.8f).Add<garterexHudTimer>();
            // Width 3 with its right edge at 1.5, so the clock spans -1.5 to 1.5, centred on the
            // timer.
            timer.Clock = Assets.Bar(timer.transform, "Clock", 1.5f, 0, new Vector2(3, 0.3f));
            timer.Attack = InkChild(timer.transform, "Attack", 0, -0.6f, 1, 1).transform;
            timer.TimeUpEffect = Assets.Fx(timer.transform, "TimeUp");
            timer.Charging = Assets.Fx(timer.transform, "Charging", true);
            timer.ChargeOver = Assets.Fx(timer.transform, "ChargeOver");
            // Starts disabled and follows the Attack marker.
            timer.HealChain = Go("HealChain", timer.transform).Add<HealChain>(h => { h.Follow0 = timer.Attack; h.enabled = false; });
            // Read from the view, so this has to follow the player loop that filled it.
            timer.P1HpBar = view.P1HpBar;
            timer.P2HpBar = view.P2HpBar;
            hud[2].Add(timer.transform);

            for (int i = 0; i < 3; i++)
            {
                // Item j gets the range (0.05j, 0.1+0.05j): a player's five items run from (0,
                // 0.1) to (0.2, 0.3), and the centre's single timer gets (0, 0.1).
                var c = commanders[i].Add<garterexDynamicHudCommander>();
                c.AllChildHud = hud[i].ToArray();
                c.RandomTimeMinMax = new Vector2[c.AllChildHud.Length];
                for (int j = 0; j < c.RandomTimeMinMax.Length; j++)
                    c.RandomTimeMinMax[j] = new Vector2(0.05f * j, 0.1f + 0.05f * j);
            }
            // Fetches the commanders just added in the loop above.
            view.P1Commander = commanders[0].GetComponent<garterexDynamicHudCommander>();
            view.P2Commander = commanders[1].GetComponent<garterexDynamicHudCommander>();
            view.CenterCommander = commanders[2].GetComponent<garterexDynamicHudCommander>();

            // The ground the hill shows (top at y -4) and two walls at the screen's sides.
            var ground = Go("Ground", t, 0, -4);
            ground.layer = (int)SRLayers.Ground;
            // The box spans x -20 to 20 and y -8 to -4; each wall is 2 wide, centred at x ±16, and
            // spans y -4 to 26.
            ground.Add<BoxCollider2D>(c => { c.size = new Vector2(40, 4); c.offset = new Vector2(0, -2); });
            ground.Add<BoxCollider2D>(c => { c.size = new Vector2(2, 30); c.offset = new Vector2(-16, 11); });
            ground.Add<BoxCollider2D>(c => { c.size = new Vector2(2, 30); c.offset = new Vector2(16, 11); });

            // Runs after both players' bar colliders are gathered, so the menu item runs with all
            // four set.
            s_Spikes.TargetCollider = spiked.ToArray();
            Menu(s_Spikes, "Refresh Spikes");
        }

        /// <summary>
        /// Used twice per player: once under the stamina bar and once on the follow object.
        /// </summary>
        static garterexMpBar MpBar(Transform parent, string name, float x, float y)
        {
            return Go(name, parent, x, y).Add<garterexMpBar>(m =>
            {
                m.SpriteBarPrefab = Assets.TierBar;
                m.Effect = Assets.Fx(m.transform, "Effect");
            });
        }
    }
}
