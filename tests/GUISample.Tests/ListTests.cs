/*
 * Checks ListBox, made of a ListPanel of rows and a SliderBar, and ItemListBox. The tests cover
 * when the bar shows, how the panel's first shown row (Index) follows added rows, button and knob
 * scrolling, and how item names become buttons. Chat shows the main screen and fills its message
 * list to three pages, so the scrolling tests always have room to move. The lists are found inside
 * their ListBox under the keys "panel00001" and "slider00001".
 */
using System.Linq;
using elbeno.solvirel.jp.control;
using GUISample.forms;
using GUISample.screens;
using Microsoft.Xna.Framework;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>ListBox with its panel and slider bar, and ItemListBox.</summary>
    [Collection("game")]
    public class ListTests
    {
        private readonly GameFixture g;

        public ListTests(GameFixture game) { g = game; }

        [Fact]
        public void TheSliderBarShowsOnceTheRowsOutgrowTheListAndTheNewestRowIsShown()
        {
            ListBox list = null;
            g.Show(() => new TestForm(list = new ListBox("list", new Rectangle(10, 10, 200, 100), Color.Black)));
            var panel = (ListPanel)list.Controls["panel00001"];
            Control bar = list.Controls["slider00001"];

            // Exactly Page rows still fit, so the bar stays hidden and the panel keeps the list's
            // full width.
            g.Run(() => { for (int i = 0; i < panel.Page; i++) list.Add("row " + i, Color.Black); });
            Assert.False(bar.Visible);
            Assert.Equal(list.Width, panel.Width);

            g.Run(() => { for (int i = 0; i < 5; i++) list.Add("more " + i, Color.Black); });
            Assert.True(bar.Visible);
            // With Page + 5 rows the bar shows and the panel narrows by the bar's width. Index is
            // 5, which equals Count - Page, so the newest row is in view at the bottom.
            Assert.Equal(list.Width - bar.Width, panel.Width);
            Assert.Equal(5, panel.Index);

            // Growing the list to 400 makes room for all rows, so the bar hides again and Index
            // returns to 0.
            g.Run(() => list.Height = 400);
            Assert.False(bar.Visible);
            Assert.Equal(0, panel.Index);
        }

        /// <summary>The chat list of the main screen, with more rows than it shows.</summary>
        private (MainForm, Control, ListPanel, SliderBar) Chat()
        {
            MainForm main = g.Form<MainForm>("main");
            g.Show(new MainScreen(main));
            Control dialog = g.Find<Dialog>(main, "dlgChat");
            var list = g.Find<ListBox>(main, "lstMessage");
            var panel = (ListPanel)list.Controls["panel00001"];
            // The loop adds rows only until Count reaches three pages, so a list already that long
            // gets none.
            g.Run(() => { while (panel.Count < panel.Page * 3) list.Add("message " + panel.Count, Color.Black); });
            return (main, dialog, panel, (SliderBar)list.Controls["slider00001"]);
        }

        [Fact]
        public void UpDownAndPageButtonsScrollTheChatListAndStopAtTheEnds()
        {
            var (main, dialog, panel, bar) = Chat();
            var list = g.Find<ListBox>(main, "lstMessage");
            // last is the highest first-row index, where the final page is in view.
            int last = panel.Count - panel.Page;
            g.Run(() => panel.setIndex(last));

            g.Click(GameFixture.Center(dialog, list, bar, bar.up));
            // Up moves one row to last - 1, and pageUp then moves a full page to last - 1 - Page.
            // Down and pageDown reverse these steps back to last.
            Assert.Equal(last - 1, panel.Index);
            g.Click(GameFixture.Center(dialog, list, bar, bar.pageUp));
            Assert.Equal(last - 1 - panel.Page, panel.Index);
            g.Click(GameFixture.Center(dialog, list, bar, bar.down));
            Assert.Equal(last - panel.Page, panel.Index);
            g.Click(GameFixture.Center(dialog, list, bar, bar.pageDown));
            Assert.Equal(last, panel.Index);
            g.Click(GameFixture.Center(dialog, list, bar, bar.down));
            // Down at the end leaves Index at last.
            Assert.Equal(last, panel.Index);

            g.Run(() => panel.setIndex(1));
            // From 1, pageUp cannot go a full page, so it stops at 0, and up at 0 stays at 0.
            g.Click(GameFixture.Center(dialog, list, bar, bar.pageUp));
            Assert.Equal(0, panel.Index);
            g.Click(GameFixture.Center(dialog, list, bar, bar.up));
            Assert.Equal(0, panel.Index);

            // Holding the down button goes on scrolling.
            g.MoveTo(GameFixture.Center(dialog, list, bar, bar.down));
            g.Press();
            g.Frames(60);
            g.Release();
            // One click from 0 would give 1, so an Index of 3 or more after 60 held frames shows
            // that the scrolling repeats.
            Assert.InRange(panel.Index, 3, last);
        }

        [Fact]
        public void DraggingTheSliderSetsTheFirstRowFromItsPlace()
        {
            var (main, dialog, panel, bar) = Chat();
            var list = g.Find<ListBox>(main, "lstMessage");
            g.Run(() => panel.setIndex(0));
            Point knob = GameFixture.Center(dialog, list, bar, bar.slider);

            // The 300-pixel drag goes past the end of the bar, so the knob stops at the bottom:
            // Index is last and Amount is 1.
            g.Drag(knob, knob + new Point(0, 300));
            Assert.Equal(panel.Count - panel.Page, panel.Index);
            Assert.Equal(1, bar.Amount);

            knob = GameFixture.Center(dialog, list, bar, bar.slider);
            g.Drag(knob, knob - new Point(0, 300));
            Assert.Equal(0, panel.Index);
        }

        [Fact]
        public void AnItemListHoldsOneButtonForEachKnownItemName()
        {
            ItemListBox list = g.Run(() =>
            {
                var box = new ItemListBox("items", new Rectangle(0, 0, 190, 154), Color.Black);
                box.Add("ストロベリー");
                // An unknown name adds no button.
                box.Add("no such item");
                box.Add("薬草１");
                return box;
            });
            var items = list.Controls["panel00001"].Controls.Values.Cast<ItemButton>().ToArray();
            Assert.Equal(new[] { "ストロベリー", "薬草１" }, items.Select(i => i.Text));
            // The two buttons stack 32 apart, and both fit, so the bar stays hidden.
            Assert.Equal(new[] { 0, 32 }, items.Select(i => i.Y));
            Assert.False(list.Controls["slider00001"].Visible);
        }
    }
}
