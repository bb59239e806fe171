// The pause panel and its handlers, and localization, run through the built game.
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.GameFlow;

namespace Tests
{
    public class PauseTests
    {
        static garterexPausePanel Panel => garterexHUDManager.Instance.PausePanel;
        /// <summary>
        /// GamePlay's valve, not General's; as a member of this class it hides GameFlow.Valve. It
        /// reads 0 while the panel is open and 1 once it closes.
        /// </summary>
        static float Valve => TimeScaleTree.Instance.GamePlay.ValveScale01;
        static garterexFixResolutionCanvas Canvas => garterexFixResolutionCanvas.Instance;

        // The button under the cursor: the one drawn at the panel's enabled size.
        static string Current => Panel.GetComponentsInChildren<garterexPausePanelButton>().Single(b => b.transform.localScale.x == Panel.EnableSize).name;

        /// <summary>
        /// Sprite name of the first Image under the named button, inactive ones included, or null
        /// when that Image has no sprite; localized sprites end in the language, as in
        /// Pause_Resume_Eng.
        /// </summary>
        static string Label(string button) => Panel.GetComponentsInChildren<garterexPausePanelButton>(true)
            .First(b => b.name == button).GetComponentInChildren<Image>(true).sprite?.name;

        // Starts the game (nothing saved unless a file is given), waits out the splash (input is off while it
        // plays) and opens the panel.
        static void Open(string prefs = null)
        {
            Boot(prefs);
            Press(0, "Command");
        }

        [Fact]
        public void CommandOpensThePanelFreezesGamePlayAndClosesIt()
        {
            Open();
            Assert.True(Panel.gameObject.activeSelf);
            // Opening the panel stops gameplay time.
            Assert.Equal(0f, Valve);
            Assert.Equal("Resume", Current);
            Press(0, "Command");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
        }

        [Fact]
        public void UpAndDownWrapAroundTheSiblings()
        {
            Open();
            // Resume is the first button and Exit the last, so Up from Resume wraps to Exit, and
            // Down from Resume goes to Language.
            Press(0, "Up");
            Assert.Equal("Exit", Current);
            Press(0, "Down");
            Assert.Equal("Resume", Current);
            Press(0, "Down");
            Assert.Equal("Language", Current);
        }

        [Fact]
        public void ConfirmOpensTheNextPanelAndCancelConfirmsTheCancelTarget()
        {
            Open();
            // Down reaches Language, whose Confirm swaps the base panel for the language panel
            // with the cursor on Cn; each Cancel then steps back one level, the last one closing
            // the panel.
            Press(0, "Down", "Confirm");
            Assert.True(Panel.LanguagePanel.gameObject.activeSelf);
            Assert.False(Panel.BasePanel.gameObject.activeSelf);
            Assert.Equal("Cn", Current);
            Press(0, "Cancel");
            Assert.True(Panel.BasePanel.gameObject.activeSelf);
            Assert.False(Panel.LanguagePanel.gameObject.activeSelf);
            Assert.Equal("Language", Current);
            Press(0, "Cancel");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
        }

        [Fact]
        public void ResumeReturnToMenuAndExit()
        {
            Open();
            Press(0, "Confirm");
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
            var game = garterexGame.Instance;
            // Up from Resume goes to Exit and a second Up to the entry above it; confirming that
            // entry reloads the scene, so a new game instance comes up in the menu state.
            Press(0, "Command", "Up", "Up", "Confirm");
            Assert.NotSame(game, garterexGame.Instance);
            Assert.True(garterexGame.Instance.IsInMenuState());
            Assert.False(Panel.gameObject.activeSelf);
            Assert.Equal(1f, Valve);
            // Input is off while the new game's splash plays, so its 6 s are waited out before
            // pressing again.
            GameHost.Run(6f);
            // Up from Resume lands on Exit, but a quit is requested only once it is confirmed.
            Press(0, "Command", "Up");
            Assert.False(EngineHost.QuitRequested);
            Press(0, "Confirm");
            Assert.True(EngineHost.QuitRequested);
            Assert.Empty(EngineHost.Errors);
        }

        // The start's --log-state logs the state tree once a second; a ReturnToMenu confirmed on the second's frame reloads
        // the scene at its end, and the log waits a frame for the new game.
        [Fact]
        public void LogStateOnAReloadsFrameWaitsForTheNewGame()
        {
            var script = Path.GetTempFileName();
            // Command opens the panel, two Ups reach the entry above Exit, and its Confirm falls
            // exactly on the 12 s log.
            File.WriteAllLines(script, new[] { "7.0 0 Command", "7.5 0 Vertical+", "8.0 0 Vertical+", "12.0 0 Confirm" });
            try
            {
                Program.Main(new[] { script, "--log-state", "--seconds", "12.5" });
            }
            finally
            {
                // Reset so later tests in this process save nothing; tests run one at a time, so
                // they share this static.
                PlayerPrefs.FilePath = null;
                File.Delete(script);
            }
            Assert.Empty(EngineHost.Errors);
            // The game never leaves the menu, so every logged state is Menu; reaching 13 needs the
            // entry on the reload's frame as well.
            Assert.Equal(13, EngineHost.Log.Count(l => l == "garterexGameStateMachine > garterexGameState_Menu"));
        }

        [Fact]
        public void CnAndEngSwitchTheLabelsAndTheNextStartKeepsTheChoice()
        {
            var path = Path.GetTempFileName();
            try
            {
                Open(path);
                Assert.Equal("Pause_Resume_Eng", Label("Resume"));
                // On the language panel the cursor starts on Cn, so a second Confirm picks it and
                // saves Language as 0.
                Press(0, "Down", "Confirm", "Confirm");
                Assert.Equal(0, PlayerPrefs.GetInt("Language", -1));
                Assert.Equal("Pause_Cn_Cn", Label("Cn"));
                Press(0, "Cancel");
                Assert.Equal("Pause_Resume_Cn", Label("Resume"));
                // A second start on the same prefs file reads the saved 0, so the labels are Cn
                // from the outset.
                Open(path);
                Assert.Equal("Pause_Resume_Cn", Label("Resume"));
                // Eng is below Cn, and picking it saves 1.
                Press(0, "Down", "Confirm", "Down", "Confirm");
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
            // Three Ups from Resume reach the third entry from the bottom; its first Confirm opens
            // that panel and the second picks its first item, full screen at 1920×1080.
            Press(0, "Up", "Up", "Up", "Confirm", "Confirm");
            Assert.Equal((1920, 1080, FullScreenMode.ExclusiveFullScreen), (Screen.width, Screen.height, Screen.fullScreenMode));
            Press(0, "Down", "Confirm");
            Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
            Press(0, "Down", "Confirm");
            Assert.Equal((1024, 576, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
            // The canvas texture takes the new window size only after game time has run.
            GameHost.Run(1.1f);
            Assert.Equal((1024, 576), (Canvas.Rt.width, Canvas.Rt.height));
        }

        [Fact]
        public void NormalRetroAndUnbearableSetTheCanvasAndTheGrey()
        {
            Open();
            var grey = Camera.main.GetComponent<GrayscaleImageEffect>();
            // Down Down Confirm opens that entry's panel, whose second item gives an 854×480
            // canvas and turns the grey effect on at a saturation of 0.5.
            Press(0, "Down", "Down", "Confirm", "Down", "Confirm");
            Assert.Equal((854, 480, 854, 480), (Canvas.ResolutionX, Canvas.ResolutionY, Canvas.Rt.width, Canvas.Rt.height));
            Assert.True(grey.enabled);
            Assert.Equal(0.5f, grey.Saturate);
            Press(0, "Up", "Confirm");
            Assert.Equal((1280, 720, FilterMode.Bilinear), (Canvas.Rt.width, Canvas.Rt.height, Canvas.Rt.filterMode));
            Assert.Same(Canvas.Rt, Camera.main.targetTexture);
            Assert.False(grey.enabled);
            Press(0, "Down", "Down", "Confirm");
            // The HUD scale follows the width: 256 / 1280 = 0.2.
            Assert.Equal((256, 144, FilterMode.Point), (Canvas.Rt.width, Canvas.Rt.height, Canvas.Rt.filterMode));
            Assert.Equal(0.2f, Canvas.HudCanvasScaler.scaleFactor, 5);
        }

        [Fact]
        public void RenderersShowEngWhenNothingIsSavedAndAnUnknownKeyShowsNothing()
        {
            Boot();
            Press(0, "Confirm");
            // Nothing is saved, so every item's localized sprite is the Eng one.
            var items = garterexGame.Instance.MenuView.Items.GetComponentsInChildren<garterexLocalizationRenderer>();
            Assert.Equal(new[] { "Menu_Single_Eng", "Menu_Two_Eng", "Menu_Watch_Eng" }, items.Select(r => r.GetComponent<SpriteRenderer>().sprite.name));
            items[0].Key = "Missing";
            // Refreshing with an unknown key clears only that renderer's sprite and logs a single
            // error; the other items keep their sprites.
            garterexLocalizationCenter.Instance.ForceRefreshAll();
            Assert.Null(items[0].GetComponent<SpriteRenderer>().sprite);
            Assert.Equal("Error: error key : Missing", EngineHost.Errors.Single());
            Assert.Equal("Menu_Two_Eng", items[1].GetComponent<SpriteRenderer>().sprite.name);
        }
    }
}
