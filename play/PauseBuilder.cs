// The pause panel of the HUD (a base panel and three sub-panels of buttons named as their handlers), the
// localization items with their labels, and the fixed-resolution canvas that renders the cameras into one texture.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// The first six are the base panel's buttons; the rest label the sub-panels' choices and
        /// Back. Every label also gets a localization item.
        /// </summary>
        static readonly string[] s_Labels = { "Resume", "Language", "Quality", "Screen", "ReturnToMenu", "Exit", "Back",
            "Cn", "Eng", "Normal", "Retro", "Unbearable", "FullScreen", "Window0", "Window1" };

        static garterexPausePanel BuildPausePanel(Transform hud)
        {
            // Starts hidden.
            var panel = Go("PausePanel", hud, active: false).Add<garterexPausePanel>();
            panel.BasePanel = SubPanel(panel, "BasePanel", true);
            // Resume, Language, Quality, Screen, ReturnToMenu and Exit, in that order.
            foreach (var name in s_Labels.Take(6))
                PauseButton(panel.BasePanel, name, name == "Resume" || name == "ReturnToMenu" || name == "Exit");
            // Including inactive objects, in hierarchy order: all[0] is Resume, and 1 to 3 are
            // Language, Quality and Screen. The sub-panels are made only afterwards.
            var all = panel.BasePanel.GetComponentsInChildren<garterexPausePanelButton>(true);
            // Cancel on any base button goes to Resume.
            foreach (var b in all)
                b.CancelButton = all[0];
            panel.InitButton = all[0];
            panel.LanguagePanel = Choices(panel, all[1], "Cn", "Eng");
            panel.QualityPanel = Choices(panel, all[2], "Normal", "Retro", "Unbearable");
            panel.ScreenPanel = Choices(panel, all[3], "FullScreen", "Window0", "Window1");
            return panel;
        }

        static RectTransform SubPanel(garterexPausePanel panel, string name, bool active)
        {
            return Go(name, panel.transform, active: active).Add<RectTransform>();
        }

        // A button with a localized label (the Graphic the panel colours); its GameObject name picks the handler.
        static garterexPausePanelButton PauseButton(RectTransform panel, string name, bool message)
        {
            // y = -childCount stacks each button one unit below the previous one: 0, -1, -2, and
            // so on.
            var button = Go(name, panel, 0, -panel.childCount).Add<RectTransform>();
            Child<Image>(button, "Label").gameObject.Add<garterexLocalizationRenderer>(r => r.Key = "Pause_" + name);
            return button.gameObject.Add<garterexPausePanelButton>(b => b.ContainMessage = message);
        }

        // A sub-panel opened by a base button: its choices call their handlers and stay; Back (and Cancel) returns.
        static RectTransform Choices(garterexPausePanel panel, garterexPausePanelButton opener, params string[] names)
        {
            var sub = SubPanel(panel, opener.name + "Panel", false);
            foreach (var name in names)
                PauseButton(sub, name, true);
            var back = PauseButton(sub, "Back", false);
            // The opener shows the sub-panel and hides the base; Back does the reverse.
            back.DeactiveObj = opener.ActiveObj = sub.gameObject;
            back.ActiveObj = opener.DeactiveObj = panel.BasePanel.gameObject;
            // The opener's index among the base buttons, for example 2 for Quality.
            back.ActiveButtonIndexInObj = opener.transform.GetSiblingIndex();
            // Includes Back itself.
            foreach (var b in sub.GetComponentsInChildren<garterexPausePanelButton>(true))
                b.CancelButton = back;
            return sub;
        }

        static garterexLocalizationCenter.Item[] Localization()
        {
            // Fifteen pause keys plus three menu keys make 18 items, each with blank 4-by-1 Cn and
            // Eng sprites.
            return s_Labels.Select(n => "Pause_" + n).Concat(new[] { "Menu_Single", "Menu_Two", "Menu_Watch" })
                .Select(k => new garterexLocalizationCenter.Item { Key = k, Cn = EngineHost.NewSprite(k + "_Cn", 4, 1), Eng = EngineHost.NewSprite(k + "_Eng", 4, 1) })
                .ToArray();
        }

        static partial void BuildScreen()
        {
            // Expects the battle camera to have children named MainCamera and HUDCamera.
            var camera = Object.FindObjectOfType<garterexBattleCamera>().transform;
            var canvas = Go("FixResolutionCanvas").Add<garterexFixResolutionCanvas>(c =>
            {
                // The CanvasScaler is added onto the HUD manager's object.
                c.HudCanvasScaler = Object.FindObjectOfType<garterexHUDManager>().gameObject.Add<CanvasScaler>();
                c.AllCamera = new[] { camera.Find("MainCamera").GetComponent<Camera>(), camera.Find("HUDCamera").GetComponent<Camera>() };
            });
            canvas.BlackImage = Child<Image>(canvas.transform, "Black", init: i => i.color = new Color(0, 0, 0));
            canvas.ScreenImage = Child<RawImage>(canvas.transform, "Screen");
        }
    }
}
