// Jobs 1.23 (pause panel and its handlers) and 1.24 (localization), run through the built game.
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PauseTests
    {
        InputScript _input;

        static garterexPausePanel Panel => garterexHUDManager.Instance.PausePanel;
        static float Valve => TimeScaleTree.Instance.GamePlay.ValveScale01;
        static garterexFixResolutionCanvas Canvas => garterexFixResolutionCanvas.Instance;

        // The button under the cursor: the one drawn at the panel's enabled size.
        static string Current => Panel.GetComponentsInChildren<garterexPausePanelButton>().Single(b => b.transform.localScale.x == Panel.EnableSize).name;

        static string Label(string button) => Panel.GetComponentsInChildren<garterexPausePanelButton>(true)
            .First(b => b.name == button).GetComponentInChildren<Image>(true).sprite?.name;

        // Presses one action after another on player 0's keyboard; Up and Down are the Vertical axis.
        void Press(params string[] actions)
        {
            foreach (var a in actions)
            {
                _input.Add(EngineHost.GameTime, 0, a == "Up" || a == "Down" ? "Vertical" : a, a == "Down" ? -1f : 1f);
                GameHost.Run(0.2f);
            }
        }

        // Starts the game (nothing saved unless a file is given), waits out the splash (input is off while it
        // plays) and opens the panel.
        void Open(string prefs = null)
        {
            PlayerPrefs.FilePath = prefs;
            GameHost.Start(_input = new InputScript());
            GameHost.Run(6f);
            Press("Command");
        }

        [Fact]
        public void CommandOpensThePanelFreezesGamePlayAndClosesIt()
        {
            Open();
            Assert.True(Panel.gameObject.activeSelf);
            Assert.Equal(0f, Valve);
            Assert.Equal("Resume", Current);
            Press("Command");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
        }

        [Fact]
        public void UpAndDownWrapAroundTheSiblings()
        {
            Open();
            Press("Up");
            Assert.Equal("Exit", Current);
            Press("Down");
            Assert.Equal("Resume", Current);
            Press("Down");
            Assert.Equal("Language", Current);
        }

        [Fact]
        public void ConfirmOpensTheNextPanelAndCancelConfirmsTheCancelTarget()
        {
            Open();
            Press("Down", "Confirm");
            Assert.True(Panel.LanguagePanel.gameObject.activeSelf);
            Assert.False(Panel.BasePanel.gameObject.activeSelf);
            Assert.Equal("Cn", Current);
            Press("Cancel");
            Assert.True(Panel.BasePanel.gameObject.activeSelf);
            Assert.False(Panel.LanguagePanel.gameObject.activeSelf);
            Assert.Equal("Language", Current);
            Press("Cancel");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
        }

        [Fact]
        public void ResumeReturnToMenuAndExit()
        {
            Open();
            Press("Confirm");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
            var game = garterexGame.Instance;
            Press("Command", "Up", "Up", "Confirm");
            Assert.NotSame(game, garterexGame.Instance);
            Assert.True(garterexGame.Instance.IsInMenuState());
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
            GameHost.Run(6f);
            Press("Command", "Up");
            Assert.False(EngineHost.QuitRequested);
            Press("Confirm");
            Assert.True(EngineHost.QuitRequested);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void CnAndEngSwitchTheLabelsAndTheNextStartKeepsTheChoice()
        {
            var path = Path.GetTempFileName();
            try
            {
                Open(path);
                Assert.Equal("Pause_Resume_Eng", Label("Resume"));
                Press("Down", "Confirm", "Confirm");
                Assert.Equal(0, PlayerPrefs.GetInt("Language", -1));
                Assert.Equal("Pause_Cn_Cn", Label("Cn"));
                Press("Cancel");
                Assert.Equal("Pause_Resume_Cn", Label("Resume"));
                Open(path);
                Assert.Equal("Pause_Resume_Cn", Label("Resume"));
                Press("Down", "Confirm", "Down", "Confirm");
                Assert.Equal(1, PlayerPrefs.GetInt("Language", -1));
                Assert.Equal("Pause_Eng_Eng", Label("Eng"));
            }
            finally
            {
                PlayerPrefs.FilePath = null;
                File.Delete(path);
            }
        }

        [Fact]
        public void FullScreenAndWindowsSetTheScreenAndTheCanvasFollows()
        {
            Open();
            Press("Up", "Up", "Up", "Confirm", "Confirm");
            Assert.Equal((1920, 1080, FullScreenMode.ExclusiveFullScreen), (Screen.width, Screen.height, Screen.fullScreenMode));
            Press("Down", "Confirm");
            Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
            Press("Down", "Confirm");
            Assert.Equal((1024, 576, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
            GameHost.Run(1.1f);
            Assert.Equal((1024, 576), (Canvas.Rt.width, Canvas.Rt.height));
        }

        [Fact]
        public void NormalRetroAndUnbearableSetTheCanvasAndTheGrey()
        {
            Open();
            var grey = Camera.main.GetComponent<GrayscaleImageEffect>();
            Press("Down", "Down", "Confirm", "Down", "Confirm");
            Assert.Equal((854, 480, 854, 480), (Canvas.ResolutionX, Canvas.ResolutionY, Canvas.Rt.width, Canvas.Rt.height));
            Assert.True(grey.enabled);
            Assert.Equal(0.5f, grey.Saturate);
            Press("Up", "Confirm");
            Assert.Equal((1280, 720, FilterMode.Bilinear), (Canvas.Rt.width, Canvas.Rt.height, Canvas.Rt.filterMode));
            Assert.Same(Canvas.Rt, Camera.main.targetTexture);
            Assert.False(grey.enabled);
            Press("Down", "Down", "Confirm");
            Assert.Equal((256, 144, FilterMode.Point), (Canvas.Rt.width, Canvas.Rt.height, Canvas.Rt.filterMode));
            Assert.Equal(0.2f, Canvas.HudCanvasScaler.scaleFactor, 5);
        }

        [Fact]
        public void RenderersShowEngWhenNothingIsSavedAndAnUnknownKeyShowsNothing()
        {
            PlayerPrefs.FilePath = null;
            GameHost.Start(_input = new InputScript());
            GameHost.Run(6f);
            Press("Confirm");
            var items = garterexGame.Instance.MenuView.Items.GetComponentsInChildren<garterexLocalizationRenderer>();
            Assert.Equal(new[] { "Menu_Single_Eng", "Menu_Two_Eng", "Menu_Watch_Eng" }, items.Select(r => r.GetComponent<SpriteRenderer>().sprite.name));
            items[0].Key = "Missing";
            garterexLocalizationCenter.Instance.ForceRefreshAll();
            Assert.Null(items[0].GetComponent<SpriteRenderer>().sprite);
            Assert.Equal("Error: error key : Missing", EngineHost.Errors.Single());
            Assert.Equal("Menu_Two_Eng", items[1].GetComponent<SpriteRenderer>().sprite.name);
        }
    }
}
