/*
 * Opens the menu over the main screen with the MENU button and checks what OK and CANCEL do. The
 * constructor sets the snap distance to 20, so choosing another distance makes a visible change.
 * OpenMenu waits until the main screen is locked and the menu screen on top is active, and Click
 * presses a named control inside the menu dialog. The first test restores the resolution and snap
 * choice in its finally block, so later tests see 640 by 480.
 */
using System.Linq;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.view;
using GUISample.forms;
using GUISample.screens;
using Microsoft.Xna.Framework;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>The menu stacked on the locked main screen: OK applies the settings, CANCEL restores the choices.</summary>
    [Collection("game")]
    public class MenuTests
    {
        private readonly GameFixture g;
        private readonly MainForm main;
        private readonly MenuForm menu;
        private readonly MainScreen screen;
        private readonly Dialog dialog;

        public MenuTests(GameFixture game)
        {
            g = game;
            main = g.Form<MainForm>("main");
            menu = g.Form<MenuForm>("menu");
            ViewManager.Adsorption = 20;
            g.Show(screen = new MainScreen(main));
            dialog = g.Find<Dialog>(menu, "dlgMenu");
        }

        /// <summary>MENU: the main screen dims to locked and the menu fades in over it.</summary>
        private void OpenMenu()
        {
            g.Click(GameFixture.Center(g.Find<Button>(main, "btnMenu")));
            // The lock starts right after the click, and the main screen reaches Lock only after
            // frames have run.
            Assert.Equal(ScreenState.Locking, screen.State);
            g.Until(() => screen.State == ScreenState.Lock && g.Manager.GetScreens().Last().State == ScreenState.Active);
            Assert.IsType<MenuScreen>(g.Manager.GetScreens().Last());
            // The dialog sits 115 left of and 135 above the middle of the view.
            Assert.Equal(new Point(ViewManager.ViewWidth / 2 - 115, ViewManager.ViewHeight / 2 - 135), dialog.Position);
        }

        private void Click(string name) => g.Click(GameFixture.Center(dialog, g.Find<Control>(menu, name)));

        [Fact]
        public void OkAppliesTheResolutionAndSnapDistanceAndTheMainScreenLogsTheNewSize()
        {
            ListPanel panel = (ListPanel)g.Find<ListBox>(main, "lstMessage").Controls["panel00001"];
            Entry logged = null;
            EntryEventHandler record = (s, e) => logged = e.Entry;
            panel.InsertEntry += record;
            Button back = g.Find<Button>(main, "btnBack");
            Point backAt = back.Position;
            try
            {
                OpenMenu();
                Click("rdo2");
                Click("rdo6");
                Click("btnOk");
                // The wait ends once the menu screen is gone and only the main screen is left,
                // active again.
                g.Until(() => g.Manager.GetScreens().SingleOrDefault() == screen && screen.State == ScreenState.Active);

                Assert.Equal(800, g.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(new Rectangle(0, 0, 800, 600), ViewManager.ViewArea);
                // rdo2 chose 800 by 600 and rdo6 chose a snap distance of 10.
                Assert.Equal(10, ViewManager.Adsorption);
                Assert.Equal("解像度が 800×600 に変更されました。", logged.Text);
                Assert.Equal(Color.Green, logged.Color);
                // The back button moves by the full growth of the view, 800 - 640 and 600 - 480.
                Assert.Equal(backAt + new Point(160, 120), back.Position);
            }
            finally
            {
                // The menu is reopened to choose rdo1 and rdo7 and press OK, which restores the
                // view for later tests even when an assert above failed.
                OpenMenu();
                Click("rdo1");
                Click("rdo7");
                Click("btnOk");
                g.Until(() => g.Manager.GetScreens().SingleOrDefault() == screen && screen.State == ScreenState.Active);
                panel.InsertEntry -= record;
            }
            Assert.Equal(new Rectangle(0, 0, 640, 480), ViewManager.ViewArea);
            Assert.Equal(backAt, back.Position);
        }

        [Fact]
        public void CancelRestoresTheChoicesToTheSettingsInForce()
        {
            OpenMenu();
            Click("check1");
            Click("rdo4");
            Click("rdo8");
            // The tick shows while the menu is open.
            Assert.True(g.Find<CheckBox>(menu, "check1").Checked);
            Click("btnCancel");
            g.Until(() => g.Manager.GetScreens().SingleOrDefault() == screen && screen.State == ScreenState.Active);

            // Cancel puts each choice back to the setting in force, and the view size and full
            // screen are left unchanged.
            Assert.False(g.Find<CheckBox>(menu, "check1").Checked);
            Assert.True(g.Find<RadioButton>(menu, "rdo1").Checked);
            Assert.False(g.Find<RadioButton>(menu, "rdo4").Checked);
            Assert.True(g.Find<RadioButton>(menu, "rdo7").Checked);
            Assert.Equal(new Rectangle(0, 0, 640, 480), ViewManager.ViewArea);
            Assert.False(g.Manager.FullScreen);
        }
    }
}
