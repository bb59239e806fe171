/*
 * Each test starts the game with GameHost.Start, either bare or on a timed InputScript whose
 * entries give a time, an input index, an action and sometimes a value, then moves game time on
 * with GameHost.Run and checks menu objects, renderer alphas and the state machine. A Run given a
 * condition is asserted true, so that condition has to hold before the given seconds run out.
 * Shared static state means each test stands alone from its own Start.
 */
using System.Linq;
using Play;
using Rewired;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Start-up, splash, mode choice and control hints, run from boot through the built game.
    public class MenuTests
    {
        /// <summary>
        /// Game time by which the splash is over and devices are on again, so scripted presses are
        /// timed from here rather than during the splash.
        /// </summary>
        const float SplashEnd = 6f;

        static garterexGame Game
        {
            get { return garterexGame.Instance; }
        }

        /// <summary>
        /// True only when every controller of player 0 is enabled; an empty controller list also
        /// gives true.
        /// </summary>
        static bool DevicesOn
        {
            get { return ReInput.players.GetPlayer(0).controllers.Controllers.All(c => c.enabled); }
        }

        /// <summary>
        /// Alpha of a menu item's ink renderer multiplier; the highlighted item reads 1 and the
        /// others 0.
        /// </summary>
        static float ItemAlpha(int i)
        {
            return Game.MenuView.Items.GetChild(i).GetComponent<a3InkSpriterMkIIIRenderer>().Multiplier.a;
        }

        [Fact]
        public void StartUpEntersMenuWithOnlyTheMenuShown()
        {
            GameHost.Start();
            GameHost.Frame();
            Assert.True(Game.IsInMenuState());
            Assert.True(Game.Menu.gameObject.activeSelf);
            Assert.False(Game.Select.gameObject.activeSelf);
            Assert.False(Game.Battle.gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SplashTurnsDevicesOffUntilBothLogosHavePlayed()
        {
            GameHost.Start();
            GameHost.Frame();
            var publisher = Game.MenuView.Splash.Publisher;
            Assert.False(DevicesOn);
            // The publisher logo has to fade fully in and then fully out, each within 3 s, while
            // the splash object stays active.
            Assert.True(GameHost.Run(3f, () => publisher.Multiplier.a >= 1f));
            Assert.True(GameHost.Run(3f, () => publisher.Multiplier.a <= 0f));
            Assert.True(Game.MenuView.Splash.gameObject.activeSelf);
            Assert.True(GameHost.Run(SplashEnd, () => DevicesOn));
            Assert.False(Game.MenuView.Splash.gameObject.activeSelf);
            Assert.Equal(0f, Game.MenuView.Splash.Author.Multiplier.a, 3);
            Assert.Contains("Logo0", AudioController.Played);
        }

        [Fact]
        public void ConfirmShowsTheListAndMovingWrapsAround()
        {
            // Confirm at 6 s shows the list, Vertical +1 at 6.5 s moves up from item 0 and wraps
            // to item 2, and Cancel at 7.5 s hides the list again.
            var input = new InputScript().Add(SplashEnd, 1, "Confirm").Add(SplashEnd + 0.5f, 1, "Vertical", 1f).Add(SplashEnd + 1.5f, 1, "Cancel");
            GameHost.Start(input);
            GameHost.Run(SplashEnd + 0.3f);
            Assert.True(Game.MenuView.Items.gameObject.activeSelf);
            GameHost.Run(1f);
            Assert.Equal(1f, ItemAlpha(2), 3);
            Assert.Equal(0f, ItemAlpha(0), 3);
            GameHost.Run(0.5f);
            Assert.False(Game.MenuView.Items.gameObject.activeSelf);
        }

        [Fact]
        public void ConfirmOnAnItemSetsTheModeAndTheDeviceThenSelectFollows()
        {
            // Vertical -1 moves down from item 0 to item 1, the two-player item, and because every
            // press comes on index 1 the menu must record Device1 as its confirming device.
            var input = new InputScript().Add(SplashEnd, 1, "Confirm").Add(SplashEnd + 0.5f, 1, "Vertical", -1f).Add(SplashEnd + 1f, 1, "Confirm");
            GameHost.Start(input);
            Assert.True(GameHost.Run(SplashEnd + 3f, () => Game.IsInSelectState()));
            Assert.Equal(garterexGame.ModeType.Two, Game.CurrentModeType);
            Assert.Same(garterexInputDeviceManager.Device1, Game.MenuConfirmDevice);
            Assert.False(Game.Menu.gameObject.activeSelf);
        }

        [Fact]
        public void MenuIgnoresInputWhileGeneralTimeIsSlowed()
        {
            GameHost.Start(new InputScript().Add(SplashEnd, 0, "Confirm"));
            GameHost.Run(SplashEnd - 0.5f);
            // General time is slowed at 5.5 s, so the Confirm at 6 s lands while the valve is at
            // 0.5.
            TimeScaleTree.Instance.General.ValveScale01 = 0.5f;
            GameHost.Run(1f);
            Assert.False(Game.MenuView.Items.gameObject.activeSelf);
        }

        [Fact]
        public void KeyboardAndJoystickPressesShowTheirHintsAndReplaceTheOldCopy()
        {
            // The first press shows the keyboard hint along with the recommend hint; the second, a
            // second later and with its further arguments, shows the joystick hint.
            var input = new InputScript().Add(SplashEnd, 0, "Horizontal").Add(SplashEnd + 1f, 0, "Horizontal", 1f, 0.1f, false);
            GameHost.Start(input);
            GameHost.Run(SplashEnd + 0.5f);
            var menu = Game.Menu;
            var keyboard = menu.Find("KeyboardControlTutorial(Clone)");
            Assert.True(keyboard && keyboard.gameObject.activeSelf);
            Assert.True(menu.Find("RecommendTutorial(Clone)"));
            GameHost.Run(1f);
            Assert.True(menu.Find("JoystickControlTutorial(Clone)"));
            // A destroyed Unity object compares false, so this checks that the keyboard copy was
            // removed.
            Assert.False(keyboard);
            Assert.False(menu.Find("RecommendTutorial(Clone)"));
        }
    }
}
