/*
 * A scrolling list: a list panel covers the whole rectangle, and a column size px wide on its
 * right edge holds an up button, a down button and a slider between them. The buttons scroll the
 * panel by one entry and move the slider to match, dragging the slider sets the panel's index from
 * the slider's ratio, and each inserted entry resizes the slider thumb. calcRatio and calcIndex
 * convert between the panel index, ranging 0 to Count - Page, and a ratio from 0 to 1.
 */
using System;
using System.Collections.Generic;
using elbeno.solvirel.jp.viewManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
    public class BasicListBox : Control, IContainer
    {
        private Dictionary<string, Control> controls;
        public BasicListPanel panel;
        private BasicSlider slider;
        private Color fore;
        private Color back;
        private Color frame;
        /// <summary>
        /// Width of the scroll column and the side of each button; the slider's full track is the
        /// height minus two buttons.
        /// </summary>
        private int size = 15;

        public BasicListBox(string name, Rectangle rectangle, Color backColor, Color frameColor, Color foreColor)
        {
            this.name = name;
            this.position = new Vector2(rectangle.X, rectangle.Y);
            this.rectangle = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
            this.back = backColor;
            this.frame = frameColor;
            this.fore = foreColor;

            Initalize();
        }

        public void Initalize()
        {
            // The dictionary is created here rather than in the constructor; it must exist before
            // the Add calls below.
            this.controls = new Dictionary<string, Control>();

            // The panel takes the full rectangle, so the scroll column overlaps its right edge and
            // is drawn over it.
            panel = new BasicListPanel("log", 0, 0, rectangle, fore, back, frame);
            Add(panel);

            Add(new BasicButton("up", "Δ", new Rectangle(rectangle.Width - size, 0, size, size), Color.TransparentWhite, Color.SkyBlue, frame, frame));
            Add(new BasicButton("down", "▽", new Rectangle(rectangle.Width - size, rectangle.Height - size, size, size), Color.TransparentWhite, Color.SkyBlue, frame, frame));

            // The slider starts at Y = size, filling the gap between the up and down buttons.
            slider = new BasicSlider("slider", "＝", new Rectangle(rectangle.Width - size, size, size, rectangle.Height - size * 2), Color.TransparentWhite, Color.SkyBlue, frame, frame);
            Add(slider);

            // These lookups use the names given to Add above.
            controls["up"].MouseLeftDown += up_MouseDown;
            controls["down"].MouseLeftDown += down_MouseDown;
            panel.InsertEntry += Log_InsertEntry;
            slider.MouseDrag += slider_MouseDrag;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Texture2D texture, Vector2 offset)
        {
            foreach (Control control in controls.Values)
            {
                if (control.form == null)
                {
                    control.form = form;
                }
                if (control.Visible)
                {
                    control.Draw(gameTime, spriteBatch, texture, this.position + offset);
                }
            }
        }

        public override void Update(GameTime gameTime, Vector2 offset)
        {
            base.Update(gameTime, offset);
            foreach (Control control in controls.Values)
            {
                if (control.form == null)
                {
                    control.form = form;
                }
                if (control.Visible)
                {
                    control.Update(gameTime, this.position + offset);
                }
            }
        }

        public void Add(Control control)
        {
            control.form = form;
            controls.Add(control.Name, control);
        }

        public void Remove(Control control)
        {
            throw new Exception("未実装");
        }

        public void Remove(string name)
        {
            throw new Exception("未実装");
        }

        public void Clear()
        {
            // The thumb goes back to the full track height before the slider and panel are
            // emptied.
            this.slider.Height = rectangle.Height - size * 2;
            this.slider.Clear();
            this.panel.Clear();
        }

        public void up_MouseDown(object sender, MouseEventArgs e)
        {
            panel.upScroll(1);
            slider.setRatio(calcRatio());
        }

        public void down_MouseDown(object sender, MouseEventArgs e)
        {
            panel.downScroll(1);
            slider.setRatio(calcRatio());
        }

        private float calcRatio()
        {
            // max is the number of scroll steps; it is 0 when every entry fits on one page, and
            // that case returns 0 instead of dividing. Example: Count 30, Page 10, Index 5 gives 5
            // / 20 = 0.25.
            float max = panel.Count - panel.Page;

            if (max == 0)
            {
                return 0;
            }

            return panel.Index / max;
        }

        private int calcIndex(float ratio)
        {
            float max = panel.Count - panel.Page;

            if (ratio == 0 || max == 0)
            {
                return 0;
            }

            // The product is truncated, so with max 20 a ratio of 0.25 gives index 5 and 0.99
            // gives 19.
            return (int)(max * ratio);
        }

        private void Log_InsertEntry(object sender, EntryEventArgs e)
        {
            // Page and count are held as floats so the ratio below is not integer division.
            float page = panel.Page;
            float max = panel.Count;

            if (0 < max - page)
            {
                // The thumb is the track scaled by the visible share: height 100 and size 15 give
                // a 70 px track, and Page 10 of Count 30 makes it 23 px. A result of size or less
                // keeps the previous height.
                float testRatio = (page) / max;
                int testLength = rectangle.Height - size * 2;
                testLength = (int)(testLength * testRatio);

                if (testLength > size)
                {
                    slider.Height = testLength;
                }

                slider.setRatio(calcRatio());
            }
        }

        private void slider_MouseDrag(object sender, MouseEventArgs e)
        {
            // The dragged slider's ratio sets which entry the panel shows first.
            panel.setIndex(calcIndex(slider.Ratio));
        }
    }
}
