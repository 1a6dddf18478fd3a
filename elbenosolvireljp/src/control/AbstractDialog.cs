/*
 * Provides the shared behaviour of modeless in-game dialogs: a title label, a close button and
 * four invisible edge bars that move or resize the dialog with the mouse, plus a name-keyed set of
 * child controls. Initialize must run before use, since it hooks the resize and alpha events, and
 * the edge and close buttons must exist before Form, Alpha or Visible are set, because those
 * setters push values onto them. Each frame, Update passes the dialog's inner area to the children
 * and updates the enabled bars. While the title bar is being dragged, it also snaps the dialog to
 * nearby dialogs and to the view edges. The mouse handlers turn screen positions into
 * parent-relative ones with the offset stored by the last Update.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// モーダルレスなダイアログを提供する抽象クラスです。
	/// </summary>
    public abstract class AbstractDialog : Control, IContainer
	{
        /// <summary>
        /// Close button; handlers given to Close are attached to its MouseLeftUp event.
        /// </summary>
        protected AbstractButton btnClose;

        /// <summary>
        /// Edge bars: the top one moves the dialog and the other three resize it; Update only runs
        /// a bar while its Enable is true.
        /// </summary>
        protected AbstractDragButton btnTop;
        protected AbstractDragButton btnLeft;
        protected AbstractDragButton btnRight;
        protected AbstractDragButton btnBottom;

        /// <summary>
        /// 親コンテナの座標を取得します。
        /// </summary>
        protected Point offset;

        /// <summary>
        /// モーダルレスダイアログが移動を始めたとき、左上角のX座標、Y座標を取得します。
        /// </summary>
        protected Point dragPos;

        /// <summary>
        /// モーダルレスダイアログがリサイズを始めたとき、最終のX座標またはY座標を取得します。
        /// </summary>
        protected int resizeValue;

        /// <summary>
        /// Filled through a ref argument by Utility.SetRectangle whenever the frame pieces are
        /// recomputed.
        /// </summary>
        protected Point dst;

        /// <summary>
        /// モーダルレスダイアログのタイトルを表示するユーザーインターフェースコントロールです。
        /// </summary>
        protected Label lblTitle;

        /// <summary>
        /// True from the first drag event on the title bar until it is dropped; snapping in Update
        /// happens only while it is set.
        /// </summary>
        protected bool draging;

        /// <summary>
        /// Guards Initialize so event handlers are attached and size limits set only once, however
        /// often it is called.
        /// </summary>
        private bool initialized;

        protected bool verticalResize = true;

        protected AbstractDialog()
        {
        }

        /// <summary>
        /// Setting the form also hands it to the four edge bars and the close button, so these must
        /// already exist; child controls instead get it in Add or lazily in Update.
        /// </summary>
        public override BasicForm Form
        {
            get
            {
                return this.form;
            }
            set
            {
                base.Form = value;

                this.btnTop.Form = value;
                this.btnLeft.Form = value;
                this.btnRight.Form = value;
                this.btnBottom.Form = value;
                this.btnClose.Form = value;
            }
        }

        public string Text
        {
            get
            {
                return this.lblTitle.Text;
            }
            set
            {
                this.lblTitle.Text = value;
            }
        }

        /// <summary>
        /// Alpha reaches only the close button and title here; children get it through
        /// alphaChanged.
        /// </summary>
        public override int Alpha
        {
            set
            {
                base.Alpha = value;
                this.btnClose.Alpha = this.Alpha;
                this.lblTitle.Alpha = this.Alpha;
            }
        }

        /// <summary>
        /// Visibility is forwarded to the close button and title only.
        /// </summary>
        public override bool Visible
        {
            set
            {
                base.Visible = value;
                this.btnClose.Visible = value;
                this.lblTitle.Visible = value;
            }
        }

        /// <summary>
        /// Moving is switched by enabling the top bar; Update skips a disabled bar entirely.
        /// </summary>
        public bool EnableMove
        {
            get
            {
                return this.btnTop.Enable;
            }
            set
            {
                this.btnTop.Enable = value;
            }
        }

        public bool EnableClose
        {
            get
            {
                return this.btnClose.Enable;
            }
            set
            {
                this.btnClose.Enable = value;
            }
        }

        /// <summary>
        /// Both side bars are set together, but the getter reads only the left one.
        /// </summary>
        public bool HorizontalResize
        {
            get
            {
                return this.btnLeft.Enable;
            }
            set
            {
                this.btnLeft.Enable = value;
                this.btnRight.Enable = value;
            }
        }
        
        public bool VerticalResize
        {
            get
            {
                return this.btnBottom.Enable;
            }
            set
            {
                this.btnBottom.Enable = value;
            }
        }

        /// <summary>
        /// Write-only: each assignment adds another handler to the close button's left-up event
        /// rather than replacing earlier ones.
        /// </summary>
        public MouseEventHandler Close
        {
            set
            {
                this.btnClose.MouseLeftUp += value;
            }
        }

        /// <summary>
        /// base.Initialize runs on every call; only the part after the guard is one-time. The
        /// defaults allow 100 to 400 pixels wide and 100 to 300 high.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (this.initialized) return;

            this.Resized += this.resized;
            this.AlphaChanged += this.alphaChanged;
            this.initialized = true;

            this.MinimumWidth = 100;
            this.MinimumHeight = 100;

            this.MaximumWidth = 400;
            this.MaximumHeight = 300;
        }

        /// <summary>
        /// The offset received is the parent's origin; it is stored before being shifted by X and
        /// Y, because the drag handlers subtract it from mouse positions.
        /// </summary>
        public override void Update(GameTime gameTime, MouseState state, Point offset, Rectangle target)
        {
            base.Update(gameTime, state, offset, target);

            this.offset = offset;

            offset.X += this.X;
            offset.Y += this.Y;

            // Children are laid out inside the margin: origin is the client area's top-left and r
            // is that area, clipped so it never reaches past the parent's right or bottom edge.
            Point origin = new Point(offset.X + this.Margin.Left, offset.Y + this.Margin.Top);

            Rectangle r = this.rectangle;
            r.X = origin.X;
            r.Y = origin.Y;

            r.Width = r.Width - this.Margin.Width;
            r.Height = r.Height - this.Margin.Height;

            if (r.Right > target.Right)
            {
                r.Width -= r.Right - target.Right;
            }
            if (r.Bottom > target.Bottom)
            {
                r.Height -= r.Bottom - target.Bottom;
            }

            foreach (Control control in this.controls.Values)
            {
                // Children added before the dialog had a form get it here on their first update.
                if (control.Form == null) control.Form = this.Form;
                control.Update(gameTime, state, origin, r);
            }

            // Edge and close buttons use the dialog's outer corner, not the client origin, and are
            // tested against the whole dialog rectangle.
            if (this.btnTop.Enable) this.btnTop.Update(gameTime, state, offset, this.rectangle);
            if (this.btnLeft.Enable) this.btnLeft.Update(gameTime, state, offset, this.rectangle);
            if (this.btnRight.Enable) this.btnRight.Update(gameTime, state, offset, this.rectangle);
            if (this.btnBottom.Enable) this.btnBottom.Update(gameTime, state, offset, this.rectangle);
            if (this.btnClose.Enable) this.btnClose.Update(gameTime, state, offset, this.rectangle);

            if (this.draging)
            {
                foreach (Control control in this.Form.Controls)
                {
                    if (!control.Visible) continue;

                    // margin is this dialog grown by the snap distance on every side; only visible
                    // dialogs touching it can pull this one.
                    Rectangle margin = new Rectangle(this.rectangle.X - ViewManager.Adsorption, this.rectangle.Y - ViewManager.Adsorption, this.rectangle.Width + ViewManager.Adsorption * 2, this.rectangle.Height + ViewManager.Adsorption * 2);
                    if (control is AbstractDialog)
                    {
                        if (control.Rectangle.Intersects(margin))
                        {
                            // The first four tests align facing edges, such as another dialog's
                            // right edge to this left edge; the last four align matching edges so
                            // side-by-side dialogs line up. With a snap distance of 10, a dialog
                            // whose right edge is at 195 moves this dialog's left edge from 200 to
                            // 195.
                            if (control.Rectangle.Right < this.rectangle.Left + ViewManager.Adsorption && control.Rectangle.Right > this.rectangle.Left - ViewManager.Adsorption)
                            {
                                this.X += control.Rectangle.Right - this.rectangle.Left;
                            }
                            if (control.Rectangle.Left < this.rectangle.Right + ViewManager.Adsorption && control.Rectangle.Left > this.rectangle.Right - ViewManager.Adsorption)
                            {
                                this.X += control.Rectangle.Left - this.rectangle.Right;
                            }

                            if (control.Rectangle.Bottom < this.rectangle.Top + ViewManager.Adsorption && control.Rectangle.Bottom > this.rectangle.Top - ViewManager.Adsorption)
                            {
                                this.Y += control.Rectangle.Bottom - this.rectangle.Top;
                            }
                            if (control.Rectangle.Top < this.rectangle.Bottom + ViewManager.Adsorption && control.Rectangle.Top > this.rectangle.Bottom - ViewManager.Adsorption)
                            {
                                this.Y += control.Rectangle.Top - this.rectangle.Bottom;
                            }

                            if (control.Rectangle.Top < this.rectangle.Top + ViewManager.Adsorption && control.Rectangle.Top > this.rectangle.Top - ViewManager.Adsorption)
                            {
                                this.Y += control.Rectangle.Top - this.rectangle.Top;
                            }
                            if (control.Rectangle.Bottom < this.rectangle.Bottom + ViewManager.Adsorption && control.Rectangle.Bottom > this.rectangle.Bottom - ViewManager.Adsorption)
                            {
                                this.Y += control.Rectangle.Bottom - this.rectangle.Bottom;
                            }
                            if (control.Rectangle.Left < this.rectangle.Left + ViewManager.Adsorption && control.Rectangle.Left > this.rectangle.Left - ViewManager.Adsorption)
                            {
                                this.X += control.Rectangle.Left - this.rectangle.Left;
                            }
                            if (control.Rectangle.Right < this.rectangle.Right + ViewManager.Adsorption && control.Rectangle.Right > this.rectangle.Right - ViewManager.Adsorption)
                            {
                                this.X += control.Rectangle.Right - this.rectangle.Right;
                            }
                        }
                    }
                }

                // After snapping to dialogs, edges within the snap distance of the view are pulled
                // onto it: bottom and right align exactly with the view size, top and left become
                // zero. A dialog dragged partly outside is pulled back the same way.
                if (this.rectangle.Bottom > ViewManager.ViewHeight - ViewManager.Adsorption)
                {
                    this.Y -= this.rectangle.Bottom - ViewManager.ViewHeight;
                }
                if (this.rectangle.Top < ViewManager.Adsorption)
                {
                    this.Y = 0;
                }
                if (this.rectangle.Right > ViewManager.ViewWidth - ViewManager.Adsorption)
                {
                    this.X -= this.rectangle.Right - ViewManager.ViewWidth;
                }
                if (this.rectangle.Left < ViewManager.Adsorption)
                {
                    this.X = 0;
                }
            }
        }

        /// <summary>
        /// Dialogs cannot be nested, so a dialog argument is silently ignored. Names are dictionary
        /// keys, so adding a second control with the same name throws.
        /// </summary>
        public virtual void Add(Control control)
        {
            if (control is AbstractDialog) return;

            control.Form = this.Form;
            control.Alpha = this.Alpha;
            this.controls.Add(control.Name, control);
        }

        /// <summary>
        /// Removal is by name and does nothing when the name is absent.
        /// </summary>
        public virtual void Remove(Control control)
        {
            if (this.controls.ContainsKey(control.Name))
            {
                this.controls.Remove(control.Name);
            }
        }

        public virtual void Remove(string name)
        {
            if (this.controls.ContainsKey(name))
            {
                this.controls.Remove(name);
            }
        }

        /// <summary>
        /// Records where inside the dialog the title bar was grabbed. With X 100, parent offset 20
        /// and the mouse at 150, dragPos.X is 30; moving the mouse to 170 then sets X to 170 − 30 −
        /// 20 = 120, so the grab point stays under the cursor.
        /// </summary>
        protected void top_MouseLeftDown(object sender, MouseEventArgs e)
        {
            this.dragPos.X = e.X - this.X - this.offset.X;
            this.dragPos.Y = e.Y - this.Y - this.offset.Y;
        }

        protected void top_MouseDrag(object sender, MouseEventArgs e)
        {
            this.X = e.X - this.dragPos.X - this.offset.X;
            this.Y = e.Y - this.dragPos.Y - this.offset.Y;

            this.draging = true;
        }

        protected void top_MouseDrop(object sender, MouseEventArgs e)
        {
            this.draging = false;
        }

        /// <summary>
        /// Stores mouse Y minus height, so during the drag the height changes by exactly as much as
        /// the mouse has moved.
        /// </summary>
        protected void bottom_MouseLeftDown(object sender, MouseEventArgs e)
        {
            this.resizeValue = e.Y - this.Height;
        }

        protected void bottom_MouseDrag(object sender, MouseEventArgs e)
        {
            int h = e.Y - this.resizeValue;

            if (h < this.MinimumHeight)
            {
                h = this.MinimumHeight;
            }

            if (h > this.MaximumHeight)
            {
                h = this.MaximumHeight;
            }

            // This view limit is applied after the minimum, so near the bottom of the view the
            // height can end up below MinimumHeight.
            if (h + this.Y > ViewManager.ViewHeight)
            {
                h -= (h + Y) - ViewManager.ViewHeight;
            }

            this.Height = h;
        }

        /// <summary>
        /// Left-edge resizing keeps the right edge fixed: resizeValue is the right edge at grab
        /// time and dragPos the grab point inside the bar.
        /// </summary>
        protected void left_MouseLeftDown(object sender, MouseEventArgs e)
        {
            this.dragPos.X = e.X - this.X - this.offset.X;
            this.resizeValue = this.X + this.Width;
        }

        protected void left_MouseDrag(object sender, MouseEventArgs e)
        {
            // Example: X 100 and Width 200 give resizeValue 300. Dragging to x 50 gives w 250, and
            // the right edge stays at 300. Dragging to x 250 gives w 50, which a minimum of 100
            // raises to 100; x is then moved by 300 − 350 to 200.
            int right = this.Rectangle.Right;
            int x = e.X - dragPos.X - this.offset.X;
            int w = resizeValue - x;

            // A left edge past the view's left side stops at zero, and the width becomes the full
            // distance to the fixed right edge.
            if (x < 0)
            {
                x = 0;
                w = resizeValue;
            }

            if (w < this.MinimumWidth)
            {
                w = this.MinimumWidth;
            }
            else if (w > this.MaximumWidth)
            {
                w = this.MaximumWidth;
            }

            // After clamping, x is shifted to match the current right edge, so only the left edge
            // appears to move.
            if (right != x + w)
            {
                x += right - (x + w);
            }

            this.Width = w;

            this.X = x;
        }

        protected void right_MouseLeftDown(object sender, MouseEventArgs e)
        {
            // Same scheme as the bottom edge on X: the width follows the mouse's horizontal
            // movement and is clamped to the limits, then to the view's right side.
            this.resizeValue = e.X - this.Width;
        }

        protected void right_MouseDrag(object sender, MouseEventArgs e)
        {
            int w = e.X - resizeValue;

            if (w < this.MinimumWidth)
            {
                w = this.MinimumWidth;
            }

            if (w > this.MaximumWidth)
            {
                w = this.MaximumWidth;
            }

            if (w + X > ViewManager.ViewWidth)
            {
                w -= (w + X) - ViewManager.ViewWidth;
            }

            this.Width = w;
        }

        /// <summary>
        /// Keeps the bars fitted to the new size: top and bottom span the full width, the sides
        /// take dstRect[3]'s height, and the close button stays 20 pixels from the right. Anchor
        /// then receives the size change for the children. Subclasses must update dstRect before
        /// calling this.
        /// </summary>
        protected virtual void resized(object sender, ResizeEventArgs e)
        {
            this.btnTop.Width = this.rectangle.Width;
            this.btnBottom.Width = this.rectangle.Width;
            this.btnLeft.Height = this.dstRect[3].Height;
            this.btnRight.Height = this.dstRect[3].Height;

            this.btnClose.X = this.Width - 20;

            Anchor(this.controls.Values, e.DiffWidth, e.DiffHeight);
        }

        protected void alphaChanged(object sender, AlphaChangedEventArgs e)
        {
            // Alpha is a percentage: above 100 gives 255, below 0 gives 0, and anything else is
            // scaled, so 50 gives 50 × 255 / 100 = 127 with integer division.
            byte alpha;
            if (e.Alpha > 100) alpha = 255;
            else if (e.Alpha < 0) alpha = 0;
            else alpha = (byte)(e.Alpha * 255 / 100);

            this.color = new Color(this.color.R, this.color.G, this.color.B, alpha);

            // Children receive the raw percentage, not the byte value.
            foreach (Control control in this.controls.Values)
            {
                control.Alpha = e.Alpha;
            }
        }
	}
}
