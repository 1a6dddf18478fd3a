/*
 * Checks FontDraw's measuring and drawing and the button timings taken from Setting. Sizes are
 * compared with per-character glyph textures from SpriteGenerator. Drawn text is checked by
 * rendering into an off-screen target and reading its pixels back. The timing tests build a button
 * on a TestForm and call its Update with made-up times and mouse states. The now field stamps each
 * RepeatButton event with the time of the update that raised it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elbeno.solvirel.jp;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GUISample.Tests
{
    /// <summary>FontDraw's text, and the timings of Setting.</summary>
    [Collection("game")]
    public class TextTests
    {
        private readonly GameFixture g;

        public TextTests(GameFixture game) { g = game; }

        [Fact]
        public void TheSizeOfAStringIsItsGlyphWidthsAndTheTallestGlyph()
        {
            g.Run(() =>
            {
                Texture2D[] glyphs = "Aiあ".Select(c => SpriteGenerator.CreateFont(c, -1)).ToArray();
                Size size = FontDraw.GetSize("Aiあ");
                Assert.Equal(glyphs.Sum(t => t.Width), size.Width);
                Assert.Equal(glyphs.Max(t => t.Height), size.Height);
                // 'A' being wider than 'i' shows that glyph widths vary by character.
                Assert.True(glyphs[0].Width > glyphs[1].Width);
            });
        }

        [Fact]
        public void TextIsDrawnInItsColourOnlyInsideTheRectangleAndEndsWhereUnclipped()
        {
            g.Run(() =>
            {
                GraphicsDevice device = g.Game.GraphicsDevice;
                SpriteBatch batch = g.Manager.SpriteBatch;
                Size size = FontDraw.GetSize("WWWW");
                // The pixels are row-major, so index i lies in column i % 100.
                Color[] pixels = new Color[100 * 30];
                Point end;
                using (var target = new RenderTarget2D(device, 100, 30))
                {
                    device.SetRenderTarget(target);
                    // Clearing to transparent means only drawn text leaves any alpha.
                    device.Clear(Color.Transparent);
                    batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    // The clip rectangle is half the string's width, so the right half of the text
                    // must not appear.
                    end = FontDraw.Draw("WWWW", new Point(0, 0), new Rectangle(0, 0, size.Width / 2, 30), Color.Red);
                    batch.End();
                    // The target is detached before GetData reads it back.
                    device.SetRenderTarget(null);
                    target.GetData(pixels);
                }

                // The returned end point is the full width even though half the text is clipped.
                Assert.Equal(new Point(size.Width, 0), end);
                // An alpha above 128 counts as drawn, which leaves out faint edge pixels.
                var drawn = Enumerable.Range(0, pixels.Length).Where(i => pixels[i].A > 128).ToList();
                Assert.NotEmpty(drawn);
                Assert.All(drawn, i => Assert.True(i % 100 < size.Width / 2));
                Assert.All(drawn, i => Assert.True(pixels[i].R > 150 && pixels[i].G < 60 && pixels[i].B < 60));
            });
        }

        /// <summary>A button on a form, pressed as the form presses it, updated with the times given.</summary>
        private Button PressedButton(out List<double> repeats)
        {
            var times = new List<double>();
            repeats = times;
            return g.Run(() =>
            {
                var button = new Button("repeat", "R", new Rectangle(10, 10, 60, 20), Color.Black);
                new TestForm(button);
                // The handler reads now, which Update sets before each update, so repeats are
                // recorded in test milliseconds.
                button.RepeatButton += (s, e) => times.Add(now);
                return button;
            });
        }

        private double now;

        private void Update(Control control, double ms, ButtonState left)
        {
            now = ms;
            // (20, 20) lies inside the button's rectangle, which spans x 10–70 and y 10–30.
            var state = new MouseState(20, 20, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            // The total time is the given ms and the elapsed time is 10 ms, matching the loop's
            // step.
            g.Run(() => control.Update(new GameTime(TimeSpan.FromMilliseconds(ms), TimeSpan.FromMilliseconds(10)), state, Point.Zero, ViewManager.ViewArea));
        }

        [Fact]
        public void HoldingAButtonRepeatsAfterTheStartDelayAndThenAtTheRepeatInterval()
        {
            Button button = PressedButton(out List<double> repeats);
            Update(button, 0, ButtonState.Pressed);
            // mouseLeftDown is called directly to start the press at 0 ms.
            g.Run(() => button.mouseLeftDown(button, new MouseEventArgs(20, 20)));
            for (int ms = 10; ms <= 1000; ms += 10) Update(button, ms, ButtonState.Pressed);

            // Each fires on the first update past its time.
            Assert.Equal(Setting.BUTTON_DOWN_REPEAT_START + 10, repeats[0]);
            // Zip pairs each repeat with the next, giving the gaps between them.
            Assert.All(repeats.Zip(repeats.Skip(1), (a, b) => b - a), d => Assert.Equal(Setting.BUTTON_DOWN_REPEAT_TIMING + 10, d));
            Assert.Equal(5, repeats.Count);
        }

        [Fact]
        public void TwoReleasesWithinTheDoubleClickTimeAreADoubleClick()
        {
            Button button = PressedButton(out _);
            int doubles = 0;
            button.MouseLeftDoubleClick += (s, e) => doubles++;
            double t = 1000;
            // Starting at t = 1000, the releases fall at 1010, then DOUBLE_CLICK_TIMING − 90
            // later, then DOUBLE_CLICK_TIMING + 110 later. Only the second gap is inside the
            // double-click time, so exactly one double click is expected.
            foreach (double gap in new[] { 0, Setting.DOUBLE_CLICK_TIMING - 100, Setting.DOUBLE_CLICK_TIMING + 100 })
            {
                Update(button, t += gap, ButtonState.Pressed);
                Update(button, t += 10, ButtonState.Released);
            }
            Assert.Equal(1, doubles);
        }
    }
}
