/*
 * Drives BasicForm and screen behaviour through the shared GameFixture. Each test builds its
 * controls on the game's thread and shows them as the only screen. It then moves the real pointer
 * or calls methods, runs frames, and checks the resulting state. All tests in the "game"
 * collection share one game, so tests that change the view size or add screens undo that in
 * finally blocks.
 */
using System.Linq;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.view;
using Microsoft.Xna.Framework;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>BasicForm: presses, the active control, the front control, anchors; a screen's fade-in.</summary>
    [Collection("game")]
    public class FormTests
    {
        private readonly GameFixture g;

        public FormTests(GameFixture game) { g = game; }

        /// <summary>
        /// Each dialog is 200 by 150 with its corner at the given point. The click points in the
        /// front-control test depend on these bounds.
        /// </summary>
        private static Dialog NewDialog(string name, int x, int y) => new Dialog(name, name, Color.Black, new Rectangle(x, y, 200, 150));

        [Fact]
        public void AButtonInADialogShowsPressedWhileHeldAndFiresOnceOnRelease()
        {
            Dialog dialog = null;
            Button button = null;
            int ups = 0;
            g.Show(() =>
            {
                dialog = NewDialog("dialog", 100, 100);
                button = new Button("button", "B", new Rectangle(20, 20, 60, 20), Color.Black);
                button.MouseLeftUp += (s, e) => ups++;
                dialog.Add(button);
                return new TestForm(dialog);
            });

            // Center adds the dialog's position and margin to the button's centre, giving a point
            // in window coordinates.
            g.MoveTo(GameFixture.Center(dialog, button));
            g.Press();
            g.Frames(2);
            // While the mouse is held, PressedTime grows and MouseLeftUp has not fired yet.
            Assert.True(button.PressedTime > 0);
            Assert.Equal(0, ups);
            g.Release();
            g.Frames(2);
            // The release fires MouseLeftUp exactly once and resets PressedTime to 0.
            Assert.Equal(1, ups);
            Assert.Equal(0, button.PressedTime);
        }

        [Fact]
        public void APressOrFocasBringsTheDialogHoldingTheActiveControlToTheFront()
        {
            Dialog first = null, second = null;
            TestForm form = g.Show(() =>
            {
                first = NewDialog("first", 100, 100);
                second = NewDialog("second", 200, 150);
                return new TestForm(first, second);
            });
            // The last control in Controls is the front one. The second dialog, added later,
            // starts there.
            Assert.Same(second, form.Controls.Last());

            // (150, 200) lies inside first (x 100 to 300, y 100 to 250) but left of second (x 200
            // to 400), so the click reaches only first. (350, 280) lies only inside second.
            g.Click(new Point(150, 200));
            Assert.Same(first, form.Controls.Last());
            g.Click(new Point(350, 280));
            Assert.Same(second, form.Controls.Last());

            // Focas runs on the game's thread, like every other change made to the controls.
            g.Run(() => first.Focas());
            Assert.Same(first, form.Controls.Last());
            Assert.Same(first, form.ActiveControl);
        }

        [Fact]
        public void ActivateMovesAnchoredControlsByTheChangeOfTheViewSize()
        {
            Label right = null, loose = null;
            TestForm form = g.Show(() =>
            {
                // Anchored only right and bottom, so the label keeps its distance from the view's
                // bottom-right corner.
                right = new Label("right", "R", 500, 400, Color.White) { AnchorLeft = false, AnchorRight = true, AnchorTop = false, AnchorBottom = true };
                loose = new Label("loose", "L", 100, 100, Color.White);
                loose.AnchorAllClear();
                return new TestForm(right, loose);
            });
            Assert.Equal(new Point(500, 400), right.Position);

            try
            {
                g.Run(() => { g.Manager.SetViewSize(800, 600); form.Activate(); });
                // The view grows from 640 by 480 to 800 by 600, so right moves by (160, 120): 500
                // + 160 = 660 and 400 + 120 = 520. loose has every anchor cleared and stays at
                // (100, 100).
                Assert.Equal(new Point(660, 520), right.Position);
                Assert.Equal(new Point(100, 100), loose.Position);
                // A second Activate with no size change does not move the label again.
                g.Run(() => form.Activate());
                Assert.Equal(new Point(660, 520), right.Position);
            }
            finally
            {
                // Restores the 640 by 480 view that the other tests expect.
                g.Run(() => g.Manager.SetViewSize(640, 480));
                g.Frames(1);
            }
        }

        [Fact]
        public void AnAddedScreenFadesInFromEntryToActiveAndActivatesItsForm()
        {
            TestForm form = g.Run(() => new TestForm());
            var screen = new BasicScreen(form);
            g.Run(() => { g.Manager.AddForm(form); g.Manager.AddScreen(screen); });
            g.Frames(1);
            // One frame after the screen is added, it is still fading in and its form has been
            // activated once.
            Assert.Equal(ScreenState.Entry, screen.State);
            Assert.Equal(1, form.Activations);

            // Twenty frames later the fade is still running.
            g.Frames(20);
            Assert.Equal(ScreenState.Entry, screen.State);
            g.Until(() => screen.State == ScreenState.Active);
            // Reaching Active activates the form a second time.
            Assert.Equal(2, form.Activations);

            // A screen without a form fades in all the same.
            var bare = new BasicScreen(null);
            try
            {
                g.Run(() => g.Manager.AddScreen(bare));
                g.Until(() => bare.State == ScreenState.Active);
            }
            finally
            {
                // Removed so that the extra screen does not outlive this test.
                g.Run(() => g.Manager.RemoveScreen(bare));
            }
        }

        [Fact]
        public void ARadioButtonInNoGroupIsCheckedByAClick()
        {
            RadioButton radio = null;
            // The assignment inside the lambda hands back the radio button that was made on the
            // game's thread.
            g.Show(() => new TestForm(radio = new RadioButton("radio", "R", new Point(50, 50), Color.White)));
            g.Click(GameFixture.Center(radio));
            // A radio button in no group becomes checked after a single click.
            Assert.True(radio.Checked);
        }
    }
}
