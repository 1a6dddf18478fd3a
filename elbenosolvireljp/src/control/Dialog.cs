/*
 * Concrete dialog drawn from the default texture in nine pieces: Utility.SetRectangle cuts the
 * INNER and OUTER regions and the dialog rectangle into nine source and nine destination
 * rectangles, laid out as a 3×3 grid read row by row, as the edge bar placement shows. Initialize
 * builds the four edge bars over the border pieces and wires them to the move and resize handlers.
 * resized recomputes the pieces before the bars are repositioned, and Draw adds the title and
 * close button over the base drawing.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
    public class Dialog : AbstractDialog
    {
        /// <summary>
        /// Read by the constructor and on every resize, so they must hold their values before the
        /// first Dialog is created.
        /// </summary>
        internal static Rectangle OUTER;
        internal static Rectangle INNER;

        private bool initialized;

        public Dialog(string name, string text, Color foreColor, Rectangle rect)
        {
            this.name = name;
            this.texture = ViewManager.DEFAULT_TEXTURE;
            this.controls = new Dictionary<string, Control>();

            this.lblTitle = new Label("title00001", text, new Point(5, 3), foreColor);

            this.srcRect = new Rectangle[9];
            this.dstRect = new Rectangle[9];

            Utility.SetRectangle(Dialog.INNER, Dialog.OUTER, rect, this.srcRect, this.dstRect, ref this.dst);

            // The margin comes from the top-left and bottom-right pieces, so child controls sit
            // inside the frame.
            this.Margin = new Margin(this.dstRect[0].Height, this.dstRect[0].Width, this.dstRect[8].Width, this.dstRect[8].Height);

            this.Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Built once, since both this constructor and subclass constructors call Initialize.
            if (!initialized)
            {
                this.initialized = true;
                // The top bar covers the whole top row and is the handle for moving; the side and
                // bottom bars cover their border pieces.
                this.btnTop = new DragButton("dialogTop00001", "", new Rectangle(0, 0, this.Rectangle.Width, this.dstRect[1].Height));
                this.btnTop.MouseLeftDown += this.top_MouseLeftDown;
                this.btnTop.MouseDrag += this.top_MouseDrag;
                this.btnTop.MouseDrop += this.top_MouseDrop;

                Rectangle rect = new Rectangle(0, dstRect[0].Height, this.dstRect[3].Width, this.dstRect[3].Height);
                this.btnLeft = new DragButton("dialogLeft00001", "", rect);
                this.btnLeft.MouseLeftDown += this.left_MouseLeftDown;
                this.btnLeft.MouseDrag += this.left_MouseDrag;

                rect = new Rectangle(this.dstRect[3].Width + this.dstRect[4].Width, this.dstRect[2].Height, this.dstRect[5].Width, this.dstRect[5].Height);
                this.btnRight = new DragButton("dialogRight00001", "", rect);
                this.btnRight.MouseLeftDown += this.right_MouseLeftDown;
                this.btnRight.MouseDrag += this.right_MouseDrag;

                Rectangle down = new Rectangle(0, (this.dstRect[1].Height + this.dstRect[4].Height), this.Width, this.dstRect[7].Height);
                this.btnBottom = new DragButton("dialogBottom00001", "", down);
                this.btnBottom.MouseLeftDown += this.bottom_MouseLeftDown;
                this.btnBottom.MouseDrag += this.bottom_MouseDrag;

                this.btnClose = new CloseButton(new Point(this.Width - 20, 0));
            }
        }

        protected override void resized(object sender, ResizeEventArgs e)
        {
            // The pieces are recomputed first, because base.resized sizes the side bars from
            // dstRect[3].
            Utility.SetRectangle(Dialog.INNER, Dialog.OUTER, this.rectangle, this.srcRect, this.dstRect, ref this.dst);

            this.btnBottom.Y = dstRect[1].Height + dstRect[4].Height;
            this.btnRight.X = dstRect[3].Width + dstRect[4].Width;

            base.resized(sender, e);
        }

        public override void Draw(SpriteBatch batch, Rectangle parent, Point offset)
        {
            base.Draw(batch, parent, offset);

            offset.X += this.X;
            offset.Y += this.Y;

            // The title is drawn only while the close button is visible as well.
            if (this.lblTitle.Enable)
            {
                if (this.btnClose.Visible) lblTitle.Draw(batch, parent, offset);
            }
            if (this.btnClose.Enable)
            {
                if (this.btnClose.Visible) btnClose.Draw(batch, parent, offset);
            }
        }
    }
}
