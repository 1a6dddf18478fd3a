/*
 * Drives the shared game fixture through the login and main screens. It first checks the state the
 * game started in, then clicks named buttons and polls the screen manager until a screen
 * transition settles. Each transition test shows a fresh screen over a form fetched from the
 * fixture by key. It clicks the centre of a button and waits until the manager holds exactly one
 * screen of the expected type in the Active state. The "game" collection gives every test one
 * fixture instance, so forms carry over between tests.
 */
using System.Linq;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.item;
using elbeno.solvirel.jp.view;
using GUISample.forms;
using GUISample.screens;
using Microsoft.Xna.Framework;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>Start, LOGIN, EXIT and BACK.</summary>
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture g;

        /// <summary>
        /// xUnit injects the collection's single GameFixture here.
        /// </summary>
        public StartTests(GameFixture game) { g = game; }

        [Fact]
        public void TheGameFadesInOnTheLoginFormWithItsContentAndCountsFrames()
        {
            Assert.IsType<LoginScreen>(g.FirstScreen);
            Assert.Equal(ScreenState.Active, g.FirstState);
            Assert.Equal(new Rectangle(0, 0, 640, 480), g.FirstView);
            BasicForm login = g.FirstScreen.Form;
            Assert.IsType<LoginForm>(login);
            // Assert.Equal compares sequences in order, so this also fixes the order in which the
            // form lists its controls.
            Assert.Equal(new[] { "lblFPS", "lblGuide", "btnLogin", "btnExit" }, login.Controls.Select(c => c.Name));
            Assert.Equal(new Rectangle(240, 240, 73, 21), g.Find<Button>(login, "btnLogin").Rectangle);

            Assert.NotNull(ViewManager.DEFAULT_TEXTURE);
            Assert.NotNull(ItemManager.Texture);
            Assert.Equal(9, ItemManager.ItemMap.Count);

            // After more than a second the label shows the frames drawn in the last second.
            string fps = g.Find<Label>(login, "lblFPS").Text;
            Assert.Matches("^FPS: [0-9]+$", fps);
            // Substring(5) skips the five characters of "FPS: ", so "FPS: 60" parses to 60, which
            // must fall within 1 to 60.
            Assert.InRange(int.Parse(fps.Substring(5)), 1, 60);
        }

        [Fact]
        public void LoginFadesToTheMainFormAndExitEndsTheGame()
        {
            LoginForm login = g.Form<LoginForm>("login");
            var screen = new LoginScreen(login);
            g.Show(screen);

            g.Click(GameFixture.Center(g.Find<Button>(login, "btnLogin")));
            // The click moves the login screen to Exiting at once, before the main screen has
            // faded in.
            Assert.Equal(ScreenState.Exiting, screen.State);
            g.Until(() => g.Manager.GetScreens().SingleOrDefault() is MainScreen s && s.State == ScreenState.Active);
            // Assert.Same requires the main screen to reuse the form instance the fixture holds
            // under "main", not a copy.
            Assert.Same(g.Form<MainForm>("main"), g.Manager.GetScreens()[0].Form);

            // The earlier login screen has exited, so a new one is shown over the same form.
            g.Show(screen = new LoginScreen(login));
            bool exited = false;
            g.Run(() => g.Game.Exiting += (s, e) => exited = true);
            g.Click(GameFixture.Center(g.Find<Button>(login, "btnExit")));
            // Game.Exiting is not raised during the click itself, so the test has to wait for it.
            Assert.False(exited);
            g.Until(() => exited);
            Assert.Equal(ScreenState.Exit, screen.State);
        }

        [Fact]
        public void BackReturnsToTheLoginScreen()
        {
            MainForm main = g.Form<MainForm>("main");
            g.Show(new MainScreen(main));

            g.Click(GameFixture.Center(g.Find<Button>(main, "btnBack")));
            g.Until(() => g.Manager.GetScreens().SingleOrDefault() is LoginScreen s && s.State == ScreenState.Active);
            // The returned screen must reuse the fixture's "login" form instance.
            Assert.Same(g.Form<LoginForm>("login"), g.Manager.GetScreens()[0].Form);
        }
    }
}
