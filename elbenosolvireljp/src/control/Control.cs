/*
 * Provides the base for every on-screen control: geometry, colour and alpha, anchors, nested child
 * controls, drawing and per-frame mouse handling. It also holds the small Size, Margin and
 * event-argument types these use. A control draws texture pieces given by the paired srcRect and
 * dstRect arrays, and rectangle holds their bounding box. Moving the control shifts every dstRect,
 * while resizing changes only rectangle and raises Resized. Each Update first works out whether
 * the pointer is over the visible part of the control. It then compares button states with the
 * previous frame to activate the control on a press and raise up and double-click events on a
 * release. Draw clips the control to its parent rectangle and recurses into children with an
 * accumulated offset and clip.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace elbeno.solvirel.jp.control
{
    //サイズを表します。
    public struct Size
    {
        public int Width;
        public int Height;

        public Size( int width, int height )
        {
            Width = width;
            Height = height;
        }

        public static Size operator +( Size a, Size b )
        {
            // Adds componentwise, with no clamping.
            return new Size( a.Width + b.Width, a.Height + b.Height );
        }

        public static Size operator -( Size a, Size b )
        {
            return new Size( a.Width - b.Width, a.Height - b.Height );
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals.
        /// </summary>
        public bool Equals( Size size )
        {
            return Width == size.Width && Height == size.Height;
        }
    }

    //マージンを表します。
    public struct Margin
    {
        public int Top;
        public int Left;
        public int Right;
        public int Bottom;

        /// <summary>
        /// The arguments are in the order top, left, right, bottom.
        /// </summary>
        public Margin( int top, int left, int right, int bottom )
        {
            Top = top;
            Left = left;
            Right = right;
            Bottom = bottom;
        }
        /// <summary>
        /// Total horizontal margin, left plus right; Height likewise sums top and bottom.
        /// </summary>
        public int Width
        {
            get
            {
                return Left + Right;
            }
        }

        public int Height
        {
            get
            {
                return Top + Bottom;
            }
        }

        public Size Size
        {
            get
            {
                return new Size( Width, Height );
            }
        }
    }

    //コントロール操作用の汎用イベントクラスです。
    public class MouseEventArgs : EventArgs
    {
        private int x;
        private int y;

        /// <summary>
        /// Coordinates are whatever the raiser passes: Control passes the raw mouse state, while
        /// the slider's drag event passes values relative to its parent offset.
        /// </summary>
        public MouseEventArgs( int x, int y )
        {
            this.x = x;
            this.y = y;
        }

        public int X
        {
            get
            {
                return x;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }
        }

    }

    //サイズ変更イベントのイベント引数
    public class ResizeEventArgs : EventArgs
    {
        private int diffWidth;
        private int diffHeight;

        /// <summary>
        /// Differences are new minus old after clamping, and are zero when the clamped size did not
        /// change.
        /// </summary>
        public ResizeEventArgs( int diffWidth, int diffHeight )
        {
            this.diffWidth = diffWidth;
            this.diffHeight = diffHeight;
        }
        public int DiffWidth
        {
            get
            {
                return diffWidth;
            }
        }
        public int DiffHeight
        {
            get
            {
                return diffHeight;
            }
        }
    }

    //透明度のイベント引数
    public class AlphaChangedEventArgs : EventArgs
    {
        private int alpha;

        /// <summary>
        /// Carries the percentage as it was given to Alpha, before clamping, so it can lie outside
        /// 0 to 100.
        /// </summary>
        public AlphaChangedEventArgs( int alpha )
        {
            this.alpha = alpha;
        }

        public int Alpha
        {
            get
            {
                return alpha;
            }
        }
    }

    public abstract class Control
    {
        protected Color color = Color.White;
        protected bool visible = true;
        protected bool enable = true;
        /// <summary>
        /// The size setters clamp into minimum..maximum. Because Math.Max with the minimum runs
        /// before Math.Min with the maximum, the maximum wins if the two cross.
        /// </summary>
        protected Size minimum = new Size( 0, 0 );
        protected Size maximum = new Size( 1024, 1024 );
        protected bool anchorTop = true;
        protected bool anchorLeft = true;

        public Control()
        {
            // Subscribing the virtual no-op handlers gives MouseLeftUp and MouseRightUp at least
            // one handler, which is why MouseClick can raise them directly.
            MouseLeftUp += new MouseEventHandler( mouseLeftUp );
            MouseRightUp += new MouseEventHandler( mouseRightUp );
        }

        // 所属ダイアログのコントローラ郡へのリスト
        protected Dictionary<string, Control> controls;
        public Dictionary<string, Control> Controls
        {
            get
            {
                return controls;
            }
        }

        // コントロールの所属するフォーム
        protected view.BasicForm form;
        public virtual view.BasicForm Form
        {
            get
            {
                return form;
            }
            set
            {
                form = value;

                // The form is pushed down to every child, recursively through each child's own
                // setter.
                if ( controls != null )
                {
                    foreach ( Control control in controls.Values )
                    {
                        control.Form = value;
                    }
                }
            }
        }

        /// <summary>
        /// These stay null until something subscribes; the raise sites test for null, except the
        /// two up handlers that the constructor fills.
        /// </summary>
        private MouseEventHandler mouseLeftDownHandler;
        private MouseEventHandler mouseLeftUpHandler;
        private MouseEventHandler mouseRightDownHandler;
        private MouseEventHandler mouseRightUpHandler;
        private MouseEventHandler mouseOnPointer;
        private MouseEventHandler mouseOffPointer;
        private MouseEventHandler mouseLeftDoubleClick;
        private MouseEventHandler mouseRightDoubleClick;
        private ResizeEventHandler resized;
        private AlphaChangedEventHandler alphaChanged;
        public event MouseEventHandler MouseLeftDown
        {
            add
            {
                mouseLeftDownHandler += value;
            }
            remove
            {
                mouseLeftDownHandler -= value;
            }
        }

        public event MouseEventHandler MouseLeftUp
        {
            add
            {
                mouseLeftUpHandler += value;
            }
            remove
            {
                mouseLeftUpHandler -= value;
            }
        }

        public event MouseEventHandler MouseRightDown
        {
            add
            {
                mouseRightDownHandler += value;
            }
            remove
            {
                mouseRightDownHandler -= value;
            }
        }

        public event MouseEventHandler MouseRightUp
        {
            add
            {
                mouseRightUpHandler += value;
            }
            remove
            {
                mouseRightUpHandler -= value;
            }
        }

        public event MouseEventHandler MouseEnter
        {
            add
            {
                mouseOnPointer += value;
            }
            remove
            {
                mouseOnPointer -= value;
            }
        }

        public event MouseEventHandler MouseLeave
        {
            add
            {
                mouseOffPointer += value;
            }
            remove
            {
                mouseOffPointer -= value;
            }
        }

        public event MouseEventHandler MouseLeftDoubleClick
        {
            add
            {
                mouseLeftDoubleClick += value;
            }
            remove
            {
                mouseLeftDoubleClick -= value;
            }
        }

        public event MouseEventHandler MouseRightDoubleClick
        {
            add
            {
                mouseRightDoubleClick += value;
            }
            remove
            {
                mouseRightDoubleClick -= value;
            }
        }

        public event ResizeEventHandler Resized
        {
            add
            {
                resized += value;
            }
            remove
            {
                resized -= value;
            }
        }

        public event AlphaChangedEventHandler AlphaChanged
        {
            add
            {
                alphaChanged += value;
            }
            remove
            {
                alphaChanged -= value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public Size Miniumum
        {
            get
            {
                return minimum;
            }
            set
            {
                minimum = value;
            }
        }

        public int MinimumWidth
        {
            get
            {
                return minimum.Width;
            }
            set
            {
                minimum.Width = value;
            }
        }

        public int MinimumHeight
        {
            get
            {
                return minimum.Height;
            }
            set
            {
                minimum.Height = value;
            }
        }

        public Size Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
            }
        }

        public int MaximumWidth
        {
            get
            {
                return maximum.Width;
            }
            set
            {
                maximum.Width = value;
            }
        }

        public int MaximumHeight
        {
            get
            {
                return maximum.Height;
            }
            set
            {
                maximum.Height = value;
            }
        }

        public virtual Point Position
        {
            get
            {
                return new Point( rectangle.X, rectangle.Y );
            }
            set
            {
                // With no dstRect nothing moves, not even rectangle.
                if ( dstRect == null )
                {
                    return;
                }

                Point sa;

                // The same delta is added to each piece so the whole control moves as one: going
                // from (10,20) to (25,20) adds 15 to every dstRect.X.
                sa.X = value.X - rectangle.X;
                sa.Y = value.Y - rectangle.Y;

                for ( int i = 0 ; i < dstRect.Length ; ++i )
                {
                    dstRect[i].X += sa.X;
                    dstRect[i].Y += sa.Y;
                }

                rectangle.X = value.X;
                rectangle.Y = value.Y;
            }
        }

        public virtual int X
        {
            get
            {
                return rectangle.X;
            }
            set
            {
                if ( dstRect == null )
                {
                    return;
                }
                int dx;

                // Uses the same delta approach as Position, on one axis.
                dx = value - rectangle.X;

                for ( int i = 0 ; i < dstRect.Length ; ++i )
                {
                    dstRect[i].X += dx;
                }

                rectangle.X = value;
            }
        }

        public virtual int Y
        {
            get
            {
                return rectangle.Y;
            }
            set
            {
                if ( dstRect == null )
                {
                    return;
                }
                int dy;

                dy = value - rectangle.Y;

                for ( int i = 0 ; i < dstRect.Length ; ++i )
                {
                    dstRect[i].Y += dy;
                }

                rectangle.Y = value;
            }
        }

        public Size Size
        {
            get
            {
                return new Size( rectangle.Width, rectangle.Height );
            }
            set
            {
                // Example: with minimum 0x0 and maximum 1024x1024, a requested 2000x50 becomes
                // 1024x50. Only rectangle changes here; dstRect is not touched.
                int width = Math.Min( Math.Max( value.Width, minimum.Width ), maximum.Width );
                int height = Math.Min( Math.Max( value.Height, minimum.Height ), maximum.Height );

                int diffWidth = width - rectangle.Width;
                int diffHeight = height - rectangle.Height;

                rectangle.Width = width;
                rectangle.Height = height;

                //サイズ変更時イベント
                if ( resized != null )
                {
                    // Raised even when both differences are zero.
                    resized( this, new ResizeEventArgs( diffWidth, diffHeight ) );
                }
            }
        }

        public int Width
        {
            get
            {
                return rectangle.Width;
            }
            set
            {
                // Same clamp on width only; Resized carries 0 for the height.
                int width = Math.Min( Math.Max( value, minimum.Width ), maximum.Width );

                int diffWidth = width - rectangle.Width;

                rectangle.Width = width;

                //サイズ変更時イベント
                if ( resized != null )
                {
                    resized( this, new ResizeEventArgs( diffWidth, 0 ) );
                }
            }
        }

        public int Height
        {
            get
            {
                return rectangle.Height;
            }
            set
            {
                int height = Math.Min( Math.Max( value, minimum.Height ), maximum.Height );

                int diffHeight = height - rectangle.Height;

                rectangle.Height = height;

                //サイズ変更時イベント
                if ( resized != null )
                {
                    resized( this, new ResizeEventArgs( 0, diffHeight ) );
                }
            }
        }

        public Rectangle Rectangle
        {
            get
            {
                // Returns a copy of the bounding box, because Rectangle is a struct; changes go
                // through Position, X, Y and the size setters.
                return rectangle;
            }
        }

        public virtual int Alpha
        {
            // Maps the 0-255 alpha channel to 0-100 with truncation: 255 gives 100 and 127 gives
            // 49.
            get
            {
                //実際は255段階
                return (int)( color.A / 2.55 );
            }
            set
            {
                byte alpha;

                // Out-of-range percentages are clamped before scaling.
                if ( value > 100 )
                {
                    alpha = 255;
                }
                else if ( value < 0 )
                {
                    alpha = 0;
                }
                else
                {
                    // Integer arithmetic turns 50 into 12750 / 100 = 127, which the getter reads
                    // back as 49, so a set-then-get round trip can lose one.
                    alpha = (byte)( value * 255 / 100 );
                }

                // Only the alpha channel changes; red, green and blue are kept.
                color = new Color( color.R, color.G, color.B, alpha );

                if ( alphaChanged != null )
                {
                    alphaChanged( this, new AlphaChangedEventArgs( value ) );
                }
            }
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public bool IsActive
        {
            get
            {
                // Needs Form to be set; this compares the control by reference with the form's
                // active control.
                return Form.ActiveControl == this;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        /// <summary>
        /// Button states seen on the previous Update, compared with the current state to detect
        /// presses and releases.
        /// </summary>
        protected ButtonState LButton;
        protected ButtonState RButton;
        protected Point mousePointer;
        /// <summary>
        /// Whether the pointer was over the visible part of the control on the previous Update;
        /// written by MouseMove.
        /// </summary>
        protected bool onMousePointer;
        /// <summary>
        /// Game-time milliseconds of the last accepted up on this control, used for double-click
        /// detection; both start at zero.
        /// </summary>
        protected double LastLeftMouseUp;
        protected double LastRightMouseUp;

        protected string name;
        protected Texture2D texture;
        /// <summary>
        /// Bounding box of dstRect, in the parent's coordinates. Position, X and Y keep it in step,
        /// and the size setters change its extent.
        /// </summary>
        protected Rectangle rectangle;
        /// <summary>
        /// Texture source pieces, paired by index with dstRect in Draw.
        /// </summary>
        protected Rectangle[] srcRect;
        protected Rectangle[] dstRect;
        protected Margin margin;
        protected bool anchorRight;
        protected bool anchorBottom;

        private bool initialized;

        public Margin Margin
        {
            get
            {
                return margin;
            }
            set
            {
                margin = value;
            }
        }

        public bool AnchorTop
        {
            get
            {
                return anchorTop;
            }
            set
            {
                anchorTop = value;
            }
        }

        public bool AnchorLeft
        {
            get
            {
                return anchorLeft;
            }
            set
            {
                anchorLeft = value;
            }
        }

        public bool AnchorRight
        {
            get
            {
                return anchorRight;
            }
            set
            {
                anchorRight = value;
            }
        }

        public bool AnchorBottom
        {
            get
            {
                return anchorBottom;
            }
            set
            {
                anchorBottom = value;
            }
        }

        public virtual void Initialize()
        {
            if ( !initialized )
            {
                initialized = true;
                // The bounding box is computed only here; later moves keep it in step by delta
                // instead of recomputing it.
                UpdateRectangle();
            }
        }

        //rectには外周の一番大きい矩形が入る
        protected virtual void UpdateRectangle()
        {
            if ( dstRect == null )
            {
                return;
            }

            // Starting at the extremes lets the first piece set the bounds: pieces (0,0,10,10) and
            // (10,0,20,10) give rectangle (0,0,30,10).
            Point tl = new Point( int.MaxValue, int.MaxValue );
            Point rb = new Point( int.MinValue, int.MinValue );

            foreach ( Rectangle dst in dstRect )
            {
                tl.X = Math.Min( tl.X, dst.Left );
                rb.X = Math.Max( rb.X, dst.Right );
                tl.Y = Math.Min( tl.Y, dst.Top );
                rb.Y = Math.Max( rb.Y, dst.Bottom );
            }

            rectangle = new Rectangle( tl.X, tl.Y, rb.X - tl.X, rb.Y - tl.Y );
        }

        //強制的にアクティブにする
        public void Focas()
        {
            // Does what a press over the control does to the form, making IsActive true for this
            // control.
            Form.ActiveControl = this;
        }

        //アクティブが変更された時に呼ばれる。
        public virtual void ActiveChange()
        {

        }

        //描画します。
        public virtual void Draw( SpriteBatch batch, Rectangle parent, Point offset )
        {
            // Without pieces, or while hidden, the control draws neither itself nor any of its
            // children.
            if ( dstRect == null )
            {
                return;
            }

            if ( !visible )
            {
                return;
            }

            for ( int i = 0 ; i < dstRect.Length ; ++i )
            {
                Rectangle src;
                Rectangle dst;

                // Drawing stops at the first index without a source piece, so extra dstRect
                // entries are skipped. A null texture draws nothing of this control, though its
                // children still draw.
                if ( texture == null || srcRect == null || srcRect.Length == i )
                {
                    break;
                }

                src = srcRect[i];
                dst = dstRect[i];

                // Pieces are stored relative to the parent; adding offset turns them into screen
                // positions.
                dst.X += offset.X;
                dst.Y += offset.Y;

                //完全に画面外のコントロールは描画を行わない
                if ( parent.Intersects( dst ) )
                {
                    //矩形を画面外で切る
                    RectangleTrim( parent, ref dst, ref src );

                    //コントロールを描画
                    batch.Draw( texture, dst, src, color );
                }
            }

            if ( controls != null )
            {
                Rectangle p;
                // Children are positioned relative to this control's top-left plus its margin.
                offset.X += Rectangle.Left + Margin.Left;
                offset.Y += Rectangle.Top + Margin.Top;
                // Dialogs and item list boxes clip children to their own rectangle, moved by the
                // parent clip's position, shrunk by the margin and cut at the parent's right and
                // bottom edges. Other controls pass the parent's clip on unchanged.
                if ( this is AbstractDialog || this is ItemListBox )
                {
                    p = rectangle;
                    p.X += parent.X + this.Margin.Left;
                    p.Width -= this.Margin.Width;
                    p.Y += parent.Y + Margin.Top;
                    p.Height -= this.Margin.Height;

                    // Example: a p.Right of 600 against a parent.Right of 500 reduces p.Width by
                    // 100.
                    if ( p.Right > parent.Right )
                    {
                        p.Width += parent.Right - p.Right;
                    }
                    if ( p.Bottom > parent.Bottom )
                    {
                        p.Height += parent.Bottom - p.Bottom;
                    }
                }
                else
                {
                    p = parent;
                }
                // A negative position trims the clip by the amount that hangs off: an X of -10
                // moves p right by 10 and makes it 10 narrower.
                if ( X < 0 )
                {
                    p.Width += X;
                    p.X -= X;
                }

                if ( Y < 0 )
                {
                    p.Height += Y;
                    p.Y -= Y;
                }

                foreach ( Control control in controls.Values )
                {
                    // Children without a form take this control's form the first time they are
                    // drawn.
                    if ( control.Form == null )
                    {
                        control.Form = form;
                    }

                    control.Draw( batch, p, offset );
                }
            }
        }

        //対象の矩形をターゲットの矩形の内側に切り取る。
        //src -> 貼り付け元
        //dst -> 貼り付け先
        //切り取った分だけsrcも切り取る
        private void RectangleTrim( Rectangle parent, ref Rectangle dst, ref Rectangle src )
        {
            // Example: parent.Left 100, a dst at X 90 with width 40, and an equal-width src at X
            // 0. Then d is 10, dst becomes X 100 width 30, and src becomes X 10 width 30.
            int d;
            //左
            if ( parent.Left > dst.Left )
            {
                d = parent.Left - dst.Left;

                // The source start shifts only when source and destination have the same width;
                // when they differ, only the source width shrinks, by the same pixel count.
                if ( src.Width == dst.Width )
                {
                    src.X += d;
                }

                dst.X += d;

                // Widths stop at zero when the overhang exceeds them.
                src.Width = src.Width < d ? 0 : src.Width - d;
                dst.Width = dst.Width < d ? 0 : dst.Width - d;
            }

            //右
            if ( parent.Right < dst.Right )
            {
                // Cutting on the right only shortens both rectangles; their starts stay put.
                d = dst.Right - parent.Right;

                src.Width = src.Width < d ? 0 : src.Width - d;
                dst.Width = dst.Width < d ? 0 : dst.Width - d;
            }

            //上
            if ( parent.Top > dst.Top )
            {
                d = parent.Top - dst.Top;

                // Same equal-size rule as the left edge, applied vertically.
                if ( src.Height == dst.Height )
                {
                    src.Y += d;
                }

                dst.Y += d;

                src.Height = src.Height < d ? 0 : src.Height - d;
                dst.Height = dst.Height < d ? 0 : dst.Height - d;
            }

            //下
            if ( parent.Bottom < dst.Bottom )
            {
                d = dst.Bottom - parent.Bottom;

                src.Height = src.Height < d ? 0 : src.Height - d;
                dst.Height = dst.Height < d ? 0 : dst.Height - d;
            }
        }

        public virtual void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target )
        {
            // A hidden or disabled control raises no mouse events, and it keeps its old button
            // states until it is updated again.
            if ( !enable || !visible )
            {
                return;
            }

            // MouseMove must run first, because MouseClick reads onMousePointer to decide whether
            // a press or release happened over the control.
            MouseMove( state, offset, target );
            MouseClick( gameTime, state, target );
        }

        //各ホールドイベントをコールします。
        protected virtual void MouseClick( GameTime gameTime, MouseState state, Rectangle offset )
        {
            // The double-click window is measured in game time.
            double currentTime = gameTime.TotalGameTime.TotalMilliseconds;

            //左クリック
            if ( LButton != state.LeftButton )
            {
                //down
                if ( state.LeftButton == ButtonState.Pressed )
                {
                    // Only a press over the control activates it; a press elsewhere leaves the
                    // form's active control as it is.
                    if ( onMousePointer )
                    {
                        Form.IsMouseLeftDown = true;
                        Form.ActiveControl = this;
                    }
                }
                //up
                else
                {
                    // A release raises MouseLeftUp only if this control took the press and the
                    // pointer is still over it; releasing elsewhere raises nothing, and the
                    // control stays active.
                    if ( IsActive )
                    {
                        if ( onMousePointer )
                        {
                            // Raised before the double-click check, so every double click is
                            // preceded by an ordinary up in the same frame.
                            mouseLeftUpHandler( this, new MouseEventArgs( state.X, state.Y ) );

                            //ダブルクリックの判定
                            if ( currentTime - LastLeftMouseUp < Setting.DOUBLE_CLICK_TIMING )
                            {
                                // Writes a console trace for each left double click.
                                System.Console.WriteLine( "ダブルクリック発生 name={0}", Name );

                                if ( mouseLeftDoubleClick != null )
                                {
                                    mouseLeftDoubleClick( this, new MouseEventArgs( state.X, state.Y ) );
                                }
                            }

                            // Updated on every accepted up, so a third quick click inside the
                            // window is reported as another double click.
                            LastLeftMouseUp = currentTime;
                        }
                    }
                }
            }

            //右クリック
            if ( RButton != state.RightButton )
            {
                //down
                if ( state.RightButton == ButtonState.Pressed )
                {
                    if ( onMousePointer )
                    {
                        Form.IsMouseRightDown = true;
                        Form.ActiveControl = this;
                    }
                }
                //up
                else
                {
                    if ( IsActive )
                    {
                        if ( onMousePointer )
                        {
                            mouseRightUpHandler( this, new MouseEventArgs( state.X, state.Y ) );
                            // Same double-click rule as the left button, with its own timestamp.
                            if ( currentTime - LastRightMouseUp < Setting.DOUBLE_CLICK_TIMING )
                            {
                                if ( mouseRightDoubleClick != null )
                                {
                                    mouseRightDoubleClick( this, new MouseEventArgs( state.X, state.Y ) );
                                }
                            }

                            LastRightMouseUp = currentTime;
                        }
                    }
                }
            }

            // Stored after both checks, so the next Update detects changes relative to this frame.
            RButton = state.RightButton;
            LButton = state.LeftButton;
        }

        //オンマウスイベントのコール
        protected virtual void MouseMove( MouseState state, Point offset, Rectangle target )
        {
            bool on = false;

            if ( dstRect == null )
            {
                return;
            }

            // The pointer is a 1x1 rectangle, so Intersects works as a point test.
            Rectangle pointer = new Rectangle( state.X, state.Y, 1, 1 );    //マウスカーソル
            Rectangle tmp = rectangle;    //コントロールの矩形

            //tmpをターゲットの矩形に入れるように調整する。
            if ( tmp.X < 0 )
            {
                // Example: rectangle X -10 width 50 becomes X 0 width 40 before the offset is
                // added, so the part left of the parent's origin cannot be hit.
                tmp.Width += tmp.X;
                tmp.X = 0;
            }
            if ( tmp.Y < 0 )
            {
                tmp.Height += tmp.Y;
                tmp.Y = 0;
            }
            // With an offset of (100, 0) that area moves to X 100 in screen terms, and is then cut
            // to target.
            tmp.X += offset.X;
            tmp.Y += offset.Y;
            if ( tmp.Top < target.Top )
            {
                tmp.Height += tmp.Top - target.Top;
                tmp.Y = target.Top;
            }
            if ( tmp.Left < target.Left )
            {
                tmp.Width += tmp.Left - target.Left;
                tmp.X = target.Left;
            }
            // Cutting on the right and bottom only shortens the area; its start stays.
            if ( tmp.Right > target.Right )
            {
                tmp.Width += target.Right - tmp.Right;
            }
            if ( tmp.Bottom > target.Bottom )
            {
                tmp.Height += target.Bottom - tmp.Bottom;
            }

            //当たり判定
            if ( tmp.Intersects( pointer ) )
            {
                on = true;
            }

            //onmouse時の判定
            if ( on != onMousePointer )
            {
                // Enter and Leave fire only when the hover state changes, not on every frame the
                // pointer stays.
                if ( on )
                {
                    if ( mouseOnPointer != null )
                    {
                        mouseOnPointer( this, new MouseEventArgs( state.X, state.Y ) );
                    }
                }
                else
                {
                    if ( mouseOffPointer != null )
                    {
                        mouseOffPointer( this, new MouseEventArgs( state.X, state.Y ) );
                    }
                }
            }
            onMousePointer = on;
        }

        /// <summary>
        /// Raises MouseLeftDown. MouseClick in this class does not call it; it is protected
        /// internal so other code in the assembly can raise the event.
        /// </summary>
        protected internal void mouseLeftDown( Object sender, MouseEventArgs e )
        {
            if ( mouseLeftDownHandler != null )
            {
                mouseLeftDownHandler( sender, e );
            }
        }

        /// <summary>
        /// Subscribed in the constructor, so subclasses can override it to react to a left-up
        /// without adding a handler.
        /// </summary>
        protected virtual void mouseLeftUp( Object sender, MouseEventArgs e )
        {
        }

        /// <summary>
        /// Works like mouseLeftDown for the right button, but is virtual.
        /// </summary>
        protected internal virtual void mouseRightDown( object sender, MouseEventArgs e )
        {
            if ( mouseRightDownHandler != null )
            {
                mouseRightDownHandler( sender, e );
            }
        }

        protected virtual void mouseRightUp( Object sender, MouseEventArgs e )
        {
        }

        protected virtual void mouseEnter( Object sender, MouseEventArgs e )
        {
        }

        protected virtual void mouseLeave( Object sender, MouseEventArgs e )
        {
        }

        /// <summary>
        /// Follows a change of the parent's size by dw and dh with each control's anchors.
        /// </summary>
        public static void Anchor( IEnumerable<Control> controls, int dw, int dh )
        {
            foreach ( Control control in controls )
            {
                if ( dw != 0 )
                {
                    // Anchored left and right, a control stretches with its parent; anchored right
                    // only, it moves by the change; anchored left only, it stays put.
                    if ( control.AnchorLeft && control.AnchorRight )
                    {
                        // Goes through the Width setter, so the new width is clamped and this
                        // control raises its own Resized.
                        control.Width += dw;
                    }
                    else if ( !control.AnchorLeft && control.AnchorRight )
                    {
                        // Goes through X, which moves every draw piece.
                        control.X += dw;
                    }
                }

                if ( dh != 0 )
                {
                    // Vertical counterpart of the horizontal rules; a control anchored on neither
                    // side of an axis stays put on that axis.
                    if ( control.AnchorTop && control.AnchorBottom )
                    {
                        control.Height += dh;
                    }
                    if ( !control.AnchorTop && control.AnchorBottom )
                    {
                        control.Y += dh;
                    }
                }
            }
        }

        /// <summary>
        /// With all four cleared, Anchor leaves the control unchanged on both axes.
        /// </summary>
        public void AnchorAllClear()
        {
            AnchorTop = false;
            AnchorLeft = false;
            AnchorRight = false;
            AnchorBottom = false;
        }
    }
}
