/*
 * Drives typed characters and editing keys into the chat text box of the main screen, and checks
 * the text, the entries that reach the message list and what the box draws. The constructor shows
 * a new main screen, empties the box and clicks it, so each test starts with an empty, active box.
 * The tests then send input through g.Type, g.Key and g.Click and read the controls back. The
 * class shares one GameFixture through the "game" xUnit collection, so its tests run one at a time
 * against the same game.
 */
using System.Linq;
using elbeno.solvirel.jp.control;
using GUISample.forms;
using GUISample.screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>Keys and characters from the keyboard, through the user32 stand-in and ImeControl, to the chat box.</summary>
    [Collection("game")]
    public class KeyboardTests
    {
        private readonly GameFixture g;
        private readonly MainForm main;
        private readonly Dialog chat;
        private readonly TextBox box;

        public KeyboardTests(GameFixture game)
        {
            g = game;
            main = g.Form<MainForm>("main");
            g.Show(new MainScreen(main));
            chat = g.Find<Dialog>(main, "dlgChat");
            box = g.Find<TextBox>(main, "textbox1");
            // The fixture is shared, so text left by an earlier test would break the exact-text
            // asserts below.
            g.Run(() => box.Text = "");
            // Center takes the chain of containers from the dialog down to the control, and the
            // click makes the box active.
            g.Click(GameFixture.Center(chat, box));
        }

        [Fact]
        public void TypedCharactersAndEditingKeysEditTheActiveTextBox()
        {
            Assert.Same(box, main.ActiveControl);
            // The caret ends after "c" at 2. LEFT moves it to 1, so "b" goes between the letters
            // and the text becomes "abc".
            g.Type("ac");
            g.Key(GameFixture.LEFT);
            g.Type("b");
            Assert.Equal("abc", box.Text);

            // The caret sits after "b" at 2. Backspace removes "b" and leaves the caret at 1, and
            // Delete then removes the "c" ahead of it.
            g.Key(GameFixture.BACKSPACE);
            Assert.Equal("ac", box.Text);
            g.Key(GameFixture.DELETE);
            Assert.Equal("a", box.Text);

            // From caret 1, only one of the three presses moves it. The other two show that the
            // caret stops at the start, and the RIGHT presses show that it stops at the end, so
            // the text becomes "<a>".
            for (int i = 0; i < 3; i++) g.Key(GameFixture.LEFT);
            g.Type("<");
            for (int i = 0; i < 3; i++) g.Key(GameFixture.RIGHT);
            g.Type(">");
            Assert.Equal("<a>", box.Text);
        }

        [Fact]
        public void EnterSendsTheTextInBlackAndOkSendsItInBlueEvenEmpty()
        {
            var panel = (ListPanel)g.Find<ListBox>(main, "lstMessage").Controls["panel00001"];
            Entry sent = null;
            // Only the last entry is kept, so each assert sees the entry sent by the step just
            // before it.
            EntryEventHandler record = (s, e) => sent = e.Entry;
            panel.InsertEntry += record;
            try
            {
                g.Type("hello chat");
                g.Key(GameFixture.RETURN);
                Assert.Equal("hello chat", sent.Text);
                Assert.Equal(Color.Black, sent.Color);
                // Sending with Enter also empties the box.
                Assert.Equal("", box.Text);

                sent = null;
                // Enter on an empty box sends nothing, so sent stays null.
                g.Key(GameFixture.RETURN);
                Assert.Null(sent);

                // The OK button sends even the empty text, and it sends it in blue rather than
                // black.
                g.Click(GameFixture.Center(chat, g.Find<Button>(main, "btnOk")));
                Assert.Equal("", sent.Text);
                Assert.Equal(Color.Blue, sent.Color);
            }
            finally
            {
                // Detaching the handler keeps the shared panel from calling into this test after
                // it ends.
                panel.InsertEntry -= record;
            }
        }

        /// <summary>The dark pixels of the box drawn alone.</summary>
        private int DarkPixels() => g.Run(() =>
        {
            // The box is drawn alone on a white target of its own size. Both the clip rectangle
            // and the offset are shifted by -X,-Y so that the box's top-left corner lands at the
            // target's origin.
            GraphicsDevice device = g.Game.GraphicsDevice;
            Color[] pixels = new Color[box.Width * box.Height];
            using (var target = new RenderTarget2D(device, box.Width, box.Height))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.White);
                g.Manager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                box.Draw(g.Manager.SpriteBatch, new Rectangle(-box.X, -box.Y, 640, 480), new Point(-box.X, -box.Y));
                g.Manager.SpriteBatch.End();
                // The target is unset before GetData, because a render target cannot be read while
                // it is bound to the device.
                device.SetRenderTarget(null);
                target.GetData(pixels);
            }
            // Dark means all three channels are below 80, which counts text and border ink but not
            // the white clear.
            return pixels.Count(p => p.R < 80 && p.G < 80 && p.B < 80);
        });

        [Fact]
        public void TextAssignedToTheBoxIsShownInIt()
        {
            int empty = DarkPixels();
            g.Run(() => box.Text = "WWW");
            // The empty box's own dark pixels form the baseline, so the 50 extra dark pixels can
            // only come from drawing "WWW".
            Assert.True(DarkPixels() > empty + 50);
        }

        [Fact]
        public void TypingWhileNoTextBoxIsActiveGoesNowhere()
        {
            Label guide = g.Find<Label>(main, "lblGuide");
            // Clicking the label moves the active control off the box, which is checked on the
            // next line.
            g.Click(GameFixture.Center(guide));
            Assert.Same(guide, main.ActiveControl);
            g.Type("lost");
            g.Key(GameFixture.BACKSPACE);
            Assert.Equal("", box.Text);
        }
    }
}
