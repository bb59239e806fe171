// Builds the "Boot" scene in code, as the engine would load it: the managers and views with the serialized fields
// that the game reads. Art is blank. Where the game has its own editor helper that sets objects up, it is called,
// as the editor did.
using System.Collections.Generic;
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Build order matters: the view components are added before the partial builders that look
        /// them up, and the Assets roster must already exist for BuildSelectManagers.
        /// </summary>
        public static void Build()
        {
            Go("DontDestroyOnLoad").Add<garterexDontDestroyOnLoad>();
            BuildTime();
            Go("GlobalSetting").Add<a3GlobalSetting>(g =>
            {
                g.P1Color = new Color(0.9f, 0.3f, 0.3f);
                g.P2Color = new Color(0.3f, 0.5f, 0.9f);
                // The same texture serves both the distortion and the base pattern.
                g.InkSpriteDistortionTexture = Assets.Texture;
                g.BasePatternTexture = Assets.Texture;
            });
            Go("InputDeviceManager").Add<garterexInputDeviceManager>();
            Go("BuffManager").Add<garterexBuffManager>();
            Go("LocalizationCenter").Add<garterexLocalizationCenter>(c => c.All = Localization());
            BuildArenas();
            BuildCamera();
            BuildHud();
            BuildScreen();
            BuildSelectManagers();
            BuildBattleManagers();
            BuildGame();
        }

        // Each area's part of the scene, in its own file.
        static partial void BuildScreen();
        static partial void BuildSelectManagers();
        static partial void BuildBattleManagers();
        static partial void BuildSelectView(GameObject select);
        static partial void BuildBattleView(GameObject battle);

        /// <summary>
        /// Builds a tree: General, Moment and SlowMotion under GamePlay, GamePlay under Root, and
        /// Pause directly under Root.
        /// </summary>
        static void BuildTime()
        {
            var tree = Go("TimeScaleTree").Add<TimeScaleTree>();
            var root = Go("Root", tree.transform);
            var gamePlay = Go("GamePlay", root.transform);
            var leaves = new[] { Go("General", gamePlay.transform), Go("Moment", gamePlay.transform), Go("SlowMotion", gamePlay.transform),
                Go("Pause", root.transform) };
            // SetupAllNode adds the node components the GetComponent calls below read; run before
            // it, those calls return null.
            Menu(tree, "SetupAllNode");
            tree.Root = root.GetComponent<TimeScaleTreeInterNode>();
            tree.GamePlay = gamePlay.GetComponent<TimeScaleTreeInterNode>();
            tree.General = leaves[0].GetComponent<TimeScaleTreeChildNode>();
            tree.Moment = leaves[1].GetComponent<TimeScaleTreeChildNode>();
            tree.SlowMotion = leaves[2].GetComponent<TimeScaleTreeChildNode>();
            tree.Pause = leaves[3].GetComponent<TimeScaleTreeChildNode>();
            Go("TimeScaleDOTween").Add<TimeScaleDOTween>();
            Go("TimeScalePhysics2DSimulate").Add<TimeScalePhysics2DSimulate>();
            Go("TimeScaleShaderCustomTime").Add<TimeScaleShaderCustomTime>();
        }

        static void BuildArenas()
        {
            var manager = Go("BattleFieldManager").Add<garterexBattleFieldManager>();
            var arenas = new List<Transform>();
            // Two arenas, Arena0 and Arena1, each with its own sky and hill.
            for (int i = 0; i < 2; i++)
            {
                // The scheme list starts empty, so the first record becomes entry 0.
                var field = Go("Arena" + i, manager.transform).Add<garterexBattleField>(f => f.ColorSchemeList = new List<garterexBattleField.ColorScheme>());
                var sky = Go("Sky", field.transform, 0, 5).Sprite(40, 20, new Color(0.8f, 0.85f, 0.9f));
                var hill = Go("Hill", field.transform, 0, -6).Sprite(40, 4, new Color(0.6f, 0.55f, 0.5f));
                // Records the day colours. The sky and hill are then darkened and recorded again
                // as entry 1; the indexing below relies on each call adding one entry.
                Menu(field, "Record ColorScheme");
                sky.color = new Color(0.1f, 0.1f, 0.25f);
                hill.color = new Color(0.15f, 0.12f, 0.2f);
                Menu(field, "Record ColorScheme");
                field.ColorSchemeList[0].Name = "daytime";
                field.ColorSchemeList[1].Name = "midnight";
                // Only the night scheme gets a bluish ambient tint for pawns.
                field.ColorSchemeList[1].PawnAmbientColor = new Color(0.5f, 0.5f, 0.7f);
                arenas.Add(field.transform);
            }
            manager.AllBattleField = arenas.ToArray();
        }

        static void BuildCamera()
        {
            var camera = Go("BattleCamera").Add<garterexBattleCamera>(c => c.Target = new List<garterexPawn>());
            var main = Go("MainCamera", camera.transform, 0, 0);
            // Pulled back to z -10 to stay in front of sprites at z 0. An orthographic size of 7.5
            // shows 15 units of height.
            main.transform.localPosition = new Vector3(0, 0, -10);
            // The MainCamera tag lets Camera.main find this camera.
            EngineHost.SetTag(main, "MainCamera");
            main.Add<Camera>(c => c.orthographicSize = 7.5f);
            main.Add<ZoomInImageEffect>();
            main.Add<RadialBlurImageEffect>();
            main.Add<CameraLocalPosShakeEffect>();
            var mask = Go("FocusMask", main.transform);
            // An opaque black sprite that the focus mask effect moves and scales.
            Go("Sprite", mask.transform).Sprite(1, 1, new Color(0, 0, 0, 1));
            main.Add<CameraFocusMask>(m => m.Mask = mask.transform);
            main.Add<GrayscaleImageEffect>();
            // The HUD camera matches the main camera's 7.5 size, so both map the same units to the
            // screen.
            Go("HUDCamera", camera.transform, 0, 0).Add<Camera>(c => c.orthographicSize = 7.5f);
        }

        static void BuildHud()
        {
            var hud = Go("HUD").Add<garterexHUDManager>(h => h.CursorPrefab = Assets.Cursor);
            var loading = Go("Loading", hud.transform);
            // Starts at 1.3, so the loading panel begins dissolved.
            loading.Add<EvroVel.UIDissolve.UIDissolve>(d => d.DissolveAmount = 1.3f);
            hud.Loading = loading.Add<a3HUDLoading>();
            hud.PausePanel = BuildPausePanel(hud.transform);
        }

        static void BuildGame()
        {
            var game = Go("Game").Add<garterexGame>();
            game.Menu = Go("Menu", game.transform).transform;
            game.Select = Go("Select", game.transform).transform;
            game.Battle = Go("Battle", game.transform).transform;
            // Fully transparent white covering 40 by 30 at first.
            game.MaskRenderer = Go("Mask", game.transform).Sprite(40, 30, new Color(1, 1, 1, 0));
            BuildMenuView(game.Menu.gameObject);
            // Both view components are added before BuildSelectView and BuildBattleView, which
            // fetch them with GetComponent.
            game.Select.gameObject.Add<garterexGame_SelectView>();
            game.Battle.gameObject.Add<garterexGame_BattleView>();
            BuildSelectView(game.Select.gameObject);
            BuildBattleView(game.Battle.gameObject);
        }

        static void BuildMenuView(GameObject menu)
        {
            var view = menu.Add<garterexGame_MenuView>();
            // The splash starts inactive.
            var splash = Go("Splash", menu.transform, active: false).Add<garterexSplash>();
            splash.BackGround = InkChild(splash.transform, "BackGround", 0, 0, 40, 30);
            splash.Publisher = InkChild(splash.transform, "Publisher", 0, 1, 6, 2);
            splash.Author = InkChild(splash.transform, "Author", 0, -1, 6, 2);
            view.Splash = splash;
            view.Logo = Go("Logo", menu.transform, 0, 3).transform;
            InkChild(view.Logo, "Title", 0, 0, 10, 3);
            view.Items = Go("Items", menu.transform, 0, -2).transform;
            foreach (var item in new[] { "Single", "Two", "Watch" })
                InkChild(view.Items, item, 0, 0, 4, 1).gameObject.Add<garterexLocalizationRenderer>(r => r.Key = "Menu_" + item);
            view.RecommendTutorial = Tutorial(menu.transform, "RecommendTutorial", -6);
            view.JoystickControlTutorial = Tutorial(menu.transform, "JoystickControlTutorial", 6);
            // The joystick and keyboard tutorials share the spot at x 6.
            view.KeyboardControlTutorial = Tutorial(menu.transform, "KeyboardControlTutorial", 6);
        }

        static Transform Tutorial(Transform parent, string name, float x)
        {
            // Inactive, at y -5, offset to the side given by x.
            var template = Go(name, parent, x, -5, false);
            InkChild(template.transform, "Hint", 0, 0, 4, 1);
            return template.transform;
        }
    }
}
