/*
 * Turns a button into a draggable knob confined to a rectangle, whose vertical position reads as a
 * 0-to-1 amount. A left-down sets draging. While it stays set, each Update records the grab point
 * on the first frame and raises MouseDrag with parent-relative pointer coordinates whenever the
 * pointer moves. It raises MouseDrop once the left button is up. The built-in drag handler moves
 * the control, keeping the grab offset, and clamps it to range; the drop handler resets the drag
 * fields to their -1 markers. Amount and setAmount convert between Y and a fraction of
 * range.Height.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace elbeno.solvirel.jp.control
{
    public abstract class AbstractSlider : AbstractButton
    {
        protected Rectangle[] releaseRect = new Rectangle[9];
        protected Rectangle[] pressedRect = new Rectangle[9];
        protected Point dst;

        private MouseEventHandler mouseDragHandler;
        private MouseEventHandler mouseDropHandler;
        /// <summary>
        /// Area the control's top-left may occupy: mouseDrag clamps X to Left..Right and Y to
        /// Top..Bottom, both inclusive, and Amount measures against its height.
        /// </summary>
        public Rectangle range;
        public int limitHeight;

        /// <summary>
        /// -1 in both means no grab point has been recorded yet for the current drag.
        /// </summary>
        protected int dragx = -1;
        protected int dragy = -1;
        /// <summary>
        /// Distance from the control's top-left to the pointer at the grab, so the knob keeps its
        /// place under the cursor while dragged.
        /// </summary>
        protected int offsetx = -1;
        protected int offsety = -1;
        protected bool draging;

        //ドラッグイベントの追加
        public event MouseEventHandler MouseDrag
        {
            add
            {
                mouseDragHandler += value;
            }
            remove
            {
                mouseDragHandler -= value;
            }
        }
        public event MouseEventHandler MouseDrop
        {
            add
            {
                mouseDropHandler += value;
            }
            remove
            {
                mouseDropHandler -= value;
            }
        }
        private bool initialized;
        public override void Initialize()
        {
            base.Initialize();

            // base.Initialize runs before this check because it has its own guard; returning here
            // keeps the handlers below from being added again.
            if ( initialized )
            {
                return;
            }

            MouseLeftDown += new MouseEventHandler( Button_MouseDown );

            // Subscribed here so that each raise of MouseDrag or MouseDrop in Update reaches the
            // built-in movement and reset logic.
            mouseDragHandler += new MouseEventHandler( mouseDrag );
            mouseDropHandler += new MouseEventHandler( mouseDrop );

            initialized = true;
        }

        public float Amount
        {
            get
            {
                if ( range.Height == 0 )
                {
                    return 0;
                }
                // Example: range.Y 20, range.Height 100 and Y 70 give (70 - 20) / 100 = 0.5; Y at
                // range.Bottom gives 1.
                return (float)( Y - range.Y ) / range.Height;
            }

        }

        public void setAmount( float amount )
        {
            // Fractions outside 0 to 1 are ignored rather than clamped, so Y is left unchanged.
            if ( amount < 0.0f || amount > 1.0f )
            {
                return;
            }
            // The product is truncated: 0.255 with height 100 gives 25, so Y becomes range.Y + 25.
            // Setting Y also shifts the draw rectangles through Control.Y.
            Y = (int)( amount * range.Height ) + range.Y;
        }

        public override void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target )
        {
            base.Update( gameTime, state, offset, target );

            // Checked after base.Update, which itself does nothing for a disabled control.
            if ( !enable )
            {
                return;
            }
            if ( draging )
            {
                //ドロップの瞬間
                if ( state.LeftButton == ButtonState.Released )
                {
                    // A release ends the drag without a final MouseDrag for this frame's position.
                    mouseDropHandler( this, new MouseEventArgs( state.X, state.Y ) );
                    return;
                }

                //クリック時
                if ( dragx == -1 && dragy == -1 )
                {
                    dragx = state.X;
                    dragy = state.Y;

                    // Example: offset.X 100, X 10 and a press at screen x 115 give offsetx 5.
                    offsetx = dragx - X - offset.X;
                    offsety = dragy - Y - offset.Y;

                    return;
                }

                //移動していたらドラックイベントの呼び出し
                if ( dragx != state.X || dragy != state.Y )
                {
                    // Continuing the example, a pointer at screen x 130 gives moveX 30, which
                    // mouseDrag turns into X 25.
                    int moveX = state.X - offset.X;
                    int moveY = state.Y - offset.Y;

                    mouseDragHandler( this, new MouseEventArgs( moveX, moveY ) );

                    // Keeping the last position means a frame without movement raises no drag.
                    this.dragx = state.X;
                    this.dragy = state.Y;
                }
            }
        }

        //移動時の挙動
        protected void mouseDrag( Object sender, MouseEventArgs e )
        {
            int y = e.Y - offsety;
            int x = e.X - offsetx;

            // Each axis is clamped on its own; a range of zero width pins x to range.X.
            if ( range.X > x )
            {
                x = range.X;
            }
            else if ( range.Right < x )
            {
                x = range.Right;
            }

            if ( range.Y > y )
            {
                y = range.Y;
            }
            else if ( range.Bottom < y )
            {
                y = range.Bottom;
            }

            X = x;
            Y = y;
        }

        //ドロップの挙動
        protected void mouseDrop( Object sender, MouseEventArgs e )
        {
            draging = false;
            // Clearing press as well makes AbstractButton.Update show the release rectangles from
            // the next frame.
            press = false;

            dragx = -1;
            dragy = -1;
            offsetx = -1;
            offsety = -1;
        }

        protected override void Button_MouseDown( object sender, MouseEventArgs e )
        {
            // Unlike the base handler, this neither checks IsActive nor sets press.
            draging = true;
        }
    }
}
