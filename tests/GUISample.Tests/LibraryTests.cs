/*
 * Exercises library parts that the sample game does not call: slot layout, sprite generation, item
 * creation, form and screen management, view size, drop areas and drag buttons. Each test builds
 * its controls through g.Run and then checks their positions, pixels, containers or states. Tests
 * that change state shared across the collection, namely SpriteGenerator's initialized flag, the
 * view size and full screen, put it back in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.item;
using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>What the library offers beyond the game's own calls.</summary>
    [Collection("game")]
    public class LibraryTests
    {
        private readonly GameFixture g;

        public LibraryTests(GameFixture game) { g = game; }

        [Fact]
        public void ItemSlotsFlowLeftToRightWrapAtThePanelWidthHoldOneCentredItemAndCloseGaps()
        {
            ItemSlotDialog dialog = null;
            ItemButton item = null, other = null;
            g.Run(() =>
            {
                // The dialog is 200 wide with seven slots of 40 by 40, so five fit across at x 0
                // to 160 and the sixth and seventh wrap to y 40.
                dialog = new ItemSlotDialog("slots", "slots", Color.Black, new Rectangle(0, 0, 200, 150), true, true, true, new Point(40, 40), 7);
                item = ItemManager.CreateItem("レモン");
                other = ItemManager.CreateItem("オレンジ");
            });
            var panel = (FlowLayoutPanel)dialog.Controls["panel"];
            Control[] slots = Enumerable.Range(0, 7).Select(i => panel.Controls["slot_" + i]).ToArray();
            Assert.Equal(new[] { 0, 40, 80, 120, 160, 0, 40 }, slots.Select(s => s.X));
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 40, 40 }, slots.Select(s => s.Y));

            var slot = (ItemSlot)slots[1];
            g.Run(() => slot.Add(item, Vector2.Zero));
            // A slot puts its item at (4, 4) inside itself, which is where the test expects it
            // centred, and becomes the item's Contaner.
            Assert.Equal(new Point(4, 4), item.Position);
            Assert.Same(slot, item.Contaner);
            // The slot already holds an item, so a second Add is refused and other keeps a null
            // Contaner.
            g.Run(() => slot.Add(other, Vector2.Zero));
            Assert.Null(other.Contaner);
            g.Run(() => slot.Remove(item));
            // Once item is removed, the same slot accepts other.
            g.Run(() => slot.Add(other, Vector2.Zero));
            Assert.Same(slot, other.Contaner);

            // Removing slot_1 reflows the panel. The six remaining slots close the gap: five fill
            // the first row and the last wraps to (0, 40).
            g.Run(() => panel.Remove("slot_1"));
            Assert.False(panel.Controls.ContainsKey("slot_1"));
            Assert.Equal(new[] { 0, 40, 80, 120, 160, 0 }, slots.Where(s => s != slot).Select(s => s.X));
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 40 }, slots.Where(s => s != slot).Select(s => s.Y));
        }

        /// <summary>
        /// GetData fills the array row by row, so the pixel at (x, y) sits at index y * Width + x.
        /// </summary>
        private static Color[] Pixels(Texture2D texture)
        {
            var pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void ShapesComeOutOnePixelLargerInTheirColourAndClearElsewhere()
        {
            g.Run(() =>
            {
                Color red = new Color(255, 0, 0), blue = new Color(0, 0, 255);
                Texture2D fill = SpriteGenerator.CreateFillSquare(10, 6, red);
                // Each shape's texture is one pixel wider and taller than its size, so a 10 by 6
                // fill is 11 by 7.
                Assert.Equal((11, 7), (fill.Width, fill.Height));
                Color[] p = Pixels(fill);
                Assert.Equal(red, p[0]);
                // The fill covers (9, 5), but the far corner (10, 6) stays transparent, so the
                // filled area is the 10 by 6 size.
                Assert.Equal(red, p[5 * 11 + 9]);
                Assert.Equal(0, p[6 * 11 + 10].A);

                p = Pixels(SpriteGenerator.CreateSquare(10, 6, blue));
                Assert.Equal(blue, p[0]);
                // The outline reaches the far corner (10, 6) but leaves the centre (5, 3) clear.
                Assert.Equal(blue, p[6 * 11 + 10]);
                Assert.Equal(0, p[3 * 11 + 5].A);

                Texture2D ellipse = SpriteGenerator.CreateEllipse(20, 20, red);
                Assert.Equal((21, 21), (ellipse.Width, ellipse.Height));
                p = Pixels(ellipse);
                // The outlined ellipse is clear at its centre and in the corner, and the loose
                // colour test allows for edge pixels that are only partly opaque.
                Assert.Equal(0, p[10 * 21 + 10].A);
                Assert.Equal(0, p[0].A);
                Assert.Contains(p, c => c.A > 128 && c.R > 200 && c.B < 60);
                // The colour is given as a packed int, and unchecked lets a literal above
                // int.MaxValue become a negative int.
                p = Pixels(SpriteGenerator.CreateFillEllipse(20, 20, unchecked((int)0xFF0000FF)));
                Assert.Equal(blue, p[10 * 21 + 10]);
                Assert.Equal(0, p[0].A);

                Texture2D line = SpriteGenerator.CreateLine(20, 3, red, false);
                Assert.Equal((21, 4), (line.Width, line.Height));
                p = Pixels(line);
                // A line of length 20 and width 3 without the flag is solid: the first row from x
                // 0 to 19 is opaque, and the line is three rows thick, opaque on row 2 and clear
                // on row 3.
                Assert.All(Enumerable.Range(0, 20), x => Assert.Equal(255, p[x].A));
                Assert.Equal(255, p[2 * 21].A);
                Assert.Equal(0, p[3 * 21].A);
                // With the flag set, the first row mixes clear and red pixels instead of being
                // solid.
                p = Pixels(SpriteGenerator.CreateLine(20, 1, red, true));
                Assert.Contains(p.Take(20), c => c.A == 0);
                Assert.Contains(p.Take(20), c => c == red);

                Texture2D font = SpriteGenerator.CreateFont("A", unchecked((int)0xFF00FF00));
                Assert.Contains(Pixels(font), c => c.A > 128 && c.G > 200 && c.R < 60);
                // A lone "\r" and an empty string make no texture and return null.
                Assert.Null(SpriteGenerator.CreateFont("\r", -1));
                Assert.Null(SpriteGenerator.CreateFont("", -1));
            });
        }

        [Fact]
        public void ShapesCannotBeMadeBeforeInitialize()
        {
            // The private static flag is reached through reflection so the test can make
            // SpriteGenerator behave as if Initialize had not run.
            FieldInfo initialized = typeof(SpriteGenerator).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static);
            g.Run(() =>
            {
                initialized.SetValue(null, false);
                try
                {
                    Assert.Throws<InvalidOperationException>(() => SpriteGenerator.CreateFillSquare(4, 4, Color.Red));
                    // The char overload of CreateFont is checked as well as the square.
                    Assert.Throws<InvalidOperationException>(() => SpriteGenerator.CreateFont('a', -1));
                }
                finally
                {
                    // The flag is set back to true, or every later test in the shared process that
                    // makes sprites would throw.
                    initialized.SetValue(null, true);
                }
            });
        }

        [Fact]
        public void CreateItemMakesAButtonFromTheItemMapWithANewIdOrNull()
        {
            // Both items are made in one g.Run, so no other creation comes between them and their
            // IDs must be consecutive.
            var (first, second) = g.Run(() => (ItemManager.CreateItem("チェリー"), ItemManager.CreateItem("チェリー")));
            Assert.Equal("チェリー", first.Text);
            Assert.Equal(ItemManager.ItemMap["チェリー"].Size, first.Rectangle.Size);
            Assert.Equal(first.ID + 1, second.ID);
            Assert.Equal("ITEM_" + second.ID, second.Name);
            // An unknown name makes no item and returns null.
            Assert.Null(ItemManager.CreateItem("no such item"));
        }

        [Fact]
        public void FormsAreFoundAndRemovedByNameOrForm()
        {
            Assert.Null(g.Manager.GetForm("no such form"));
            TestForm one = g.Run(() => new TestForm()), two = g.Run(() => new TestForm());
            g.Run(() => { g.Manager.AddForm(one); g.Manager.AddForm(two); });
            Assert.Same(one, g.Manager.GetForm(one.Name));
            // AddForm sets the form's Manager to the manager it was added to.
            Assert.Same(g.Manager, one.Manager);

            // A form can be removed by name or by instance, and removing an unknown name does not
            // throw.
            g.Run(() => { g.Manager.RemoveForm(one.Name); g.Manager.RemoveForm(two); g.Manager.RemoveForm("no such form"); });
            Assert.Null(g.Manager.GetForm(one.Name));
            Assert.Null(g.Manager.GetForm(two.Name));
        }

        [Fact]
        public void ReleasingLockedScreensBringsThemBackAndDropsTheOthers()
        {
            var first = new BasicScreen(g.Run(() => new TestForm()));
            var second = new BasicScreen(g.Run(() => new TestForm()));
            g.Show(first);
            g.Run(() => { g.Manager.AddForm(second.Form); g.Manager.AddScreen(second); });
            g.Until(() => second.State == ScreenState.Active);

            g.Run(() => g.Manager.LockScreen());
            // LockScreen only starts the change, so right after the call the screen is Locking. It
            // reaches Lock over the following frames.
            Assert.Equal(ScreenState.Locking, first.State);
            g.Until(() => first.State == ScreenState.Lock && second.State == ScreenState.Lock);
            var over = new BasicScreen(g.Run(() => new TestForm()));
            // A third screen is added while the first two are locked.
            g.Run(() => { g.Manager.AddForm(over.Form); g.Manager.AddScreen(over); });
            g.Frames(2);

            g.Run(() => g.Manager.ReleaseScreen());
            // ReleaseScreen leaves only the two locked screens, in their order, and drops the one
            // added above them. The released screens then return to Active over frames.
            Assert.Equal(new[] { first, second }, g.Manager.GetScreens());
            g.Until(() => first.State == ScreenState.Active && second.State == ScreenState.Active);
        }

        [Fact]
        public void ViewSizeAndFullScreenReachTheBackBuffer()
        {
            PresentationParameters back = g.Game.GraphicsDevice.PresentationParameters;
            try
            {
                g.Run(() => g.Manager.SetViewSize(800, 600));
                // SetViewSize does not reach the back buffer at once: it still reads 640 until a
                // frame has run.
                Assert.Equal(640, g.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                g.Frames(1);
                Assert.Equal((800, 600), (g.Game.GraphicsDevice.PresentationParameters.BackBufferWidth, g.Game.GraphicsDevice.PresentationParameters.BackBufferHeight));
                Assert.Equal(new Rectangle(0, 0, 800, 600), ViewManager.ViewArea);

                g.Run(() => g.Manager.FullScreen = true);
                g.Frames(1);
                Assert.True(g.Game.GraphicsDevice.PresentationParameters.IsFullScreen);
            }
            finally
            {
                // The view goes back to 640 by 480 in windowed mode, and the asserts after the
                // block confirm that.
                g.Run(() => { g.Manager.FullScreen = false; g.Manager.SetViewSize(640, 480); });
                g.Frames(1);
            }
            Assert.False(g.Game.GraphicsDevice.PresentationParameters.IsFullScreen);
            Assert.Equal(new Rectangle(0, 0, 640, 480), ViewManager.ViewArea);
        }

        [Fact]
        public void AnItemDropAreaHandsDropsRemovalsAndReordersToItsTarget()
        {
            var (source, target, a, b, c) = g.Run(() =>
            {
                var panel = new ItemListPanel("source", new Rectangle(0, 0, 100, 0));
                ItemButton[] items = new[] { "アップル", "ブドウ", "レモン" }.Select(ItemManager.CreateItem).ToArray();
                foreach (ItemButton item in items) panel.Add(new ItemEntry(item, Color.Black));
                return (panel, new ItemListPanel("target", new Rectangle(0, 0, 100, 0)), items[0], items[1], items[2]);
            });
            var fromSource = new ItemDropArea("fromSource", new Rectangle(0, 0, 50, 50), source);
            var toTarget = new ItemDropArea("toTarget", new Rectangle(0, 0, 50, 50), target);

            // Brought to the end of the order, the first item is laid out after the others.
            g.Run(() => { fromSource.TopChange(a); fromSource.Remove(b); });
            Assert.False(source.Controls.ContainsKey(b.Name));
            Assert.Equal((32, 0), (a.Y, c.Y));

            // Added again, an item goes to the end and the others close its gap.
            g.Run(() => source.Add(new ItemEntry(c, Color.Black)));
            Assert.Equal((0, 32), (a.Y, c.Y));

            // Dropping on toTarget moves c into the target panel, and the source keeps only a.
            g.Run(() => toTarget.Drop(c, Vector2.Zero));
            Assert.Same(target, c.Contaner);
            Assert.True(target.Controls.ContainsKey(c.Name));
            Assert.Equal(new[] { a.Name }, source.Controls.Keys);
        }

        [Fact]
        public void AnItemDroppedOnAListPlacedInsideItsDialogLandsThere()
        {
            ItemListBox from = null, to = null;
            Dialog left = null, right = null;
            ItemButton item = null;
            g.Show(() =>
            {
                left = new Dialog("left", "left", Color.Black, new Rectangle(20, 60, 200, 182));
                right = new Dialog("right", "right", Color.Black, new Rectangle(300, 60, 200, 182));
                left.Add(from = new ItemListBox("from", new Rectangle(0, 0, 190, 154), Color.Black));
                // The target list sits at (20, 20) inside its dialog, so the drop point must
                // include that offset to find the list.
                right.Add(to = new ItemListBox("to", new Rectangle(20, 20, 150, 100), Color.Black));
                from.Add("レモン");
                to.Add("ブドウ");
                item = (ItemButton)from.Controls["panel00001"].Controls.Values.Single();
                return new TestForm(left, right);
            });
            Control target = to.Controls["panel00001"];

            // Center walks dialog, list, panel and item to get the item's point on screen.
            g.Drag(GameFixture.Center(left, from, from.Controls["panel00001"], item), GameFixture.Center(right, to, target));
            Assert.Same(target, item.Contaner);
        }

        [Fact]
        public void ADragButtonReportsItsMovesWhileHeldAndItsDropOnRelease()
        {
            DragButton button = null;
            g.Show(() => new TestForm(button = new DragButton("drag", "", new Rectangle(50, 50, 40, 20))));
            var moves = new System.Collections.Generic.List<Point>();
            var drops = new System.Collections.Generic.List<Point>();
            button.MouseDrag += (s, e) => moves.Add(new Point(e.X, e.Y));
            button.MouseDrop += (s, e) => drops.Add(new Point(e.X, e.Y));

            g.Drag(new Point(60, 60), new Point(140, 100));
            // Halfway from (60, 60) to (140, 100) is (100, 80), so the drag reports points in
            // between and not only its end.
            Assert.Contains(new Point(100, 80), moves);
            Assert.Equal(new Point(140, 100), moves.Last());
            // Release reports exactly one drop, at the last mouse point.
            Assert.Equal(new[] { new Point(140, 100) }, drops);

            moves.Clear();
            // After release, moving the mouse reports no more drag moves.
            g.MoveTo(200, 200);
            g.Frames(2);
            Assert.Empty(moves);
        }
    }
}
