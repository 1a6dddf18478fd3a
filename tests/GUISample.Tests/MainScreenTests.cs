/*
 * Tests the main screen: check boxes fade the two item dialogs in and out, items are dragged
 * between their lists, and dialogs are moved, snapped and resized. The constructor sets the snap
 * distance to 20 and puts the dialogs at fixed positions and sizes, so every test starts from the
 * same layout whatever an earlier test moved. Show ticks or unticks the boxes and waits out the
 * fades before a test acts.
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
    /// <summary>The item dialogs and their lists, and moving and resizing dialogs, on the main screen.</summary>
    [Collection("game")]
    public class MainScreenTests
    {
        private readonly GameFixture g;
        private readonly MainForm main;
        private readonly Dialog item1, item2, chat;
        private readonly CheckBox check1, check2;

        public MainScreenTests(GameFixture game)
        {
            g = game;
            main = g.Form<MainForm>("main");
            g.Show(new MainScreen(main));
            item1 = g.Find<Dialog>(main, "dlgItem1");
            item2 = g.Find<Dialog>(main, "dlgItem2");
            chat = g.Find<Dialog>(main, "dlgChat");
            check1 = g.Find<CheckBox>(main, "check1");
            check2 = g.Find<CheckBox>(main, "check2");
            g.Run(() =>
            {
                ViewManager.Adsorption = 20;
                item1.Position = new Point(20, 60);
                item2.Position = new Point(300, 60);
                chat.Position = new Point(0, 270);
                chat.Size = new Size(260, 210);
            });
        }

        private void Show(bool one, bool two)
        {
            // A box is clicked only when its state differs, since each click toggles it.
            if (check1.Checked != one) g.Click(GameFixture.Center(check1));
            if (check2.Checked != two) g.Click(GameFixture.Center(check2));
            // The fades take frames, so the wait ends when a shown dialog's Alpha reaches 70 or a
            // hidden one is invisible.
            g.Until(() => (one ? item1.Alpha >= 70 : !item1.Visible) && (two ? item2.Alpha >= 70 : !item2.Visible));
        }

        [Fact]
        public void CheckBoxesFadeTheItemDialogsAndTheCloseButtonUnticks()
        {
            Show(false, false);
            Assert.False(item1.Visible);

            g.Click(GameFixture.Center(check1));
            Assert.True(check1.Checked);
            g.Frames(2);
            Assert.True(item1.Visible);
            // Two frames after the tick, the dialog is visible but its Alpha lies between 1 and
            // 69, so it is fading in and has not appeared at full strength.
            Assert.InRange(item1.Alpha, 1, 69);
            g.Until(() => item1.Alpha >= 70);

            g.Click(GameFixture.Center(check2));
            // Showing a dialog makes it the last of the form's controls.
            Assert.Same(item2, main.Controls.Last());
            g.Click(GameFixture.Center(check2));
            // The second click unticks check2 and the third shows it again. check1 is then toggled
            // off and on, which makes item1 the last.
            g.Click(GameFixture.Center(check2));
            g.Click(GameFixture.Center(check1));
            g.Click(GameFixture.Center(check1));
            Assert.Same(item1, main.Controls.Last());

            // The close button is the spot 12 pixels left of the right edge and 8 below the top.
            g.Click(new Point(item1.X + item1.Width - 12, item1.Y + 8));
            Assert.False(check1.Checked);
            g.Frames(2);
            // Unticking starts a fade-out, so the dialog is still visible two frames later. It
            // ends invisible with Alpha 0.
            Assert.True(item1.Visible);
            g.Until(() => !item1.Visible);
            Assert.Equal(0, item1.Alpha);
        }

        [Fact]
        public void AnItemDraggedFromOneListAndDroppedOnTheOtherMovesThere()
        {
            Show(true, true);
            ItemListBox box1 = g.Find<ItemListBox>(main, "lstItem1"), box2 = g.Find<ItemListBox>(main, "lstItem2");
            Control panel1 = box1.Controls["panel00001"], panel2 = box2.Controls["panel00001"];
            ItemButton[] before = panel1.Controls.Values.Cast<ItemButton>().OrderBy(i => i.Y).ToArray();
            int count2 = panel2.Controls.Count;
            Assert.Equal(new[] { "ストロベリー", "ストロベリー", "オレンジ" }, before.Take(3).Select(i => i.Text));

            ItemButton moved = before[0];
            // The drop point is 40 left of the centre of the other list.
            g.Drag(GameFixture.Center(item1, box1, panel1, moved), GameFixture.Center(item2, box2) + new Point(-40, 0));

            Assert.Equal(count2 + 1, panel2.Controls.Count);
            Assert.Same(panel2, moved.Contaner);
            ItemButton[] after = panel1.Controls.Values.Cast<ItemButton>().OrderBy(i => i.Y).ToArray();
            // The items left behind keep their order and close the gap, restacking at 0, 32, 64
            // and so on.
            Assert.Equal(before.Skip(1), after);
            Assert.Equal(Enumerable.Range(0, after.Length).Select(i => i * 32), after.Select(i => i.Y));

            // Dropped on the list it came from, it stays.
            Point center = GameFixture.Center(item2, box2, panel2, moved);
            // A drop on the list the item already belongs to leaves its container unchanged.
            g.Drag(center, center + new Point(20, 0));
            Assert.Same(panel2, moved.Contaner);
        }

        [Fact]
        public void ItemsMoveToAndFromAListScrolledToItsEnd()
        {
            Show(true, true);
            ItemListBox box1 = g.Find<ItemListBox>(main, "lstItem1"), box2 = g.Find<ItemListBox>(main, "lstItem2");
            Control panel1 = box1.Controls["panel00001"], panel2 = box2.Controls["panel00001"];
            var bar = (SliderBar)box2.Controls["slider00001"];
            // The loop clicks down until the panel's bottom meets the list's bottom, at most 10
            // times.
            for (int i = 0; i < 10 && panel2.Y + panel2.Height > box2.Height; i++) g.Click(GameFixture.Center(item2, box2, bar, bar.down));
            Assert.Equal(box2.Height, panel2.Y + panel2.Height);

            // Dropped on the bottom of the list, below where its panel would reach unscrolled.
            ItemButton moved = panel1.Controls.Values.Cast<ItemButton>().Single(i => i.Y == 96);
            // Y 96 is the fourth row. The drop lands 10 pixels above the list's bottom edge.
            g.Drag(GameFixture.Center(item1, box1, panel1, moved), GameFixture.Center(item2, box2) + new Point(-40, box2.Height / 2 - 10));
            Assert.Same(panel2, moved.Contaner);

            // Taken by the shown part of the item that the list's top edge cuts.
            ItemButton cut = panel2.Controls.Values.Cast<ItemButton>().Single(i => i.Y + panel2.Y < 0 && i.Y + panel2.Y > -i.Height);
            // Half the height less 3, added to the item's centre, gives a point 3 pixels above its
            // bottom, which is inside the part that shows.
            g.Drag(GameFixture.Center(item2, box2, panel2, cut) + new Point(0, cut.Height / 2 - 3), GameFixture.Center(item1, box1) + new Point(-40, 0));
            Assert.Same(panel1, cut.Contaner);
        }

        [Fact]
        public void DialogsMoveByTheirTitleAndSnapToTheEdgesAndToOtherDialogs()
        {
            Show(true, false);
            g.Run(() => item1.Position = new Point(360, 60));
            Point title = new Point(chat.X + 100, chat.Y + 8);
            // The chat dialog moves from (0, 270) to (100, 220). It is more than 20 from every
            // edge and from the item dialog, so nothing snaps.
            g.Drag(title, title + new Point(100, -50));
            Assert.Equal(new Point(100, 220), chat.Position);

            title = new Point(chat.X + 100, chat.Y + 8);
            // The drag would leave X at 12, which is within 20 of the left edge, so the dialog
            // snaps to 0.
            g.Drag(title, title + new Point(-88, 0));
            Assert.Equal(new Point(0, 220), chat.Position);

            // Within 20 of the item dialog's left edge, the chat dialog's right edge meets it.
            title = new Point(chat.X + 100, chat.Y + 8);
            // 360 - 12 - 260 is 88, which puts the right edge at 348, 12 short of the item
            // dialog's left edge at 360.
            g.Drag(title, title + new Point(360 - 12 - 260, 0));
            Assert.Equal(360, chat.Rectangle.Right);

            g.Run(() => ViewManager.Adsorption = 0);
            title = new Point(chat.X + 100, chat.Y + 8);
            // With snapping off, the dialog moves from 100 (360 - 260) by exactly 6 to 94.
            g.Drag(title, title - new Point(6, 0));
            Assert.Equal(94, chat.X);
        }

        [Fact]
        public void DialogsResizeByTheirEdgesWithinTheirLimitsAndAnchoredChildrenFollow()
        {
            Show(false, false);
            ListBox list = g.Find<ListBox>(main, "lstMessage");
            Button ok = g.Find<Button>(main, "btnOk");
            int listWidth = list.Width, okX = ok.X, okY = ok.Y;

            Point right = new Point(chat.Rectangle.Right - 2, chat.Y + 100);
            g.Drag(right, right + new Point(60, 0));
            // Dragging the right edge 60 pixels widens the dialog from 260 to 320. The list grows
            // by 60 and the OK button shifts by 60, as their anchors make them follow.
            Assert.Equal(320, chat.Width);
            Assert.Equal(listWidth + 60, list.Width);
            Assert.Equal(okX + 60, ok.X);

            right = new Point(chat.Rectangle.Right - 2, chat.Y + 100);
            // 320 - 200 would give 120, so the width stops at MinimumWidth.
            g.Drag(right, right - new Point(200, 0));
            Assert.Equal(chat.MinimumWidth, chat.Width);

            // Raising the dialog to 100 leaves room below it to drag the bottom edge down.
            g.Run(() => chat.Y = 100);
            Point bottom = new Point(chat.X + 100, chat.Rectangle.Bottom - 2);
            g.Drag(bottom, bottom + new Point(0, 40));
            Assert.Equal(250, chat.Height);
            Assert.Equal(okY + 40, ok.Y);
            // The drag starts at the moved bottom edge and ends 190 above it, asking for a height
            // of 60, which is held at MinimumHeight.
            g.Drag(bottom + new Point(0, 40), bottom - new Point(0, 150));
            Assert.Equal(chat.MinimumHeight, chat.Height);
        }
    }
}
