/*
 * Gives a clickable control a pressed or released look and a press-and-hold repeat event.
 * Initialize hooks the base control's left-down, left-up and leave events once. Those handlers
 * flip the shared press flag, but only while this control is the form's active control. Each
 * Update picks the pressed or release source rectangles from press and adds the held milliseconds
 * to pressedTime. Once the hold passes the repeat start, it raises RepeatButton and rewinds the
 * timer so the event fires again after the repeat interval. Subclasses fill pressed and release
 * and may override the three handlers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace elbeno.solvirel.jp.control
{
    public abstract class AbstractButton : Control
    {
        /// <summary>
        /// Backing list for RepeatButton; it is null until a handler is added, and Update checks
        /// for that before raising.
        /// </summary>
        private MouseEventHandler repeatButton;

        //長押しイベントの追加
        public event MouseEventHandler RepeatButton
        {
            add
            {
                repeatButton += value;
            }
            remove
            {
                repeatButton -= value;
            }
        }

        protected Rectangle[] pressed;
        protected Rectangle[] release;

        /// <summary>
        /// Set by a left-down while active and cleared by a left-up or leave; Update reads it every
        /// frame.
        /// </summary>
        protected bool press;
        protected string text;
        /// <summary>
        /// Milliseconds the button has been held; reset to zero on any frame where press is false.
        /// </summary>
        protected double pressedTime;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public double PressedTime
        {
            get
            {
                return pressedTime;
            }
        }

        private bool initialized;
        public override void Initialize()
        {
            base.Initialize();
            // The guard stops repeated Initialize calls from subscribing the three handlers twice.
            if ( !initialized )
            {
                initialized = true;
                MouseLeftDown += new MouseEventHandler( Button_MouseDown );
                MouseLeftUp += new MouseEventHandler( Button_MouseUp );
                MouseLeave += new MouseEventHandler( Button_MouseLeave );
            }
        }

        public override void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target )
        {
            base.Update( gameTime, state, offset, target );

            // base.Update runs first, so a left-up or leave raised by the base mouse handling is
            // already reflected in press this frame.
            if ( press )
            {
                srcRect = pressed;
                pressedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else
            {
                srcRect = release;
                pressedTime = 0;
            }

            //長押し状態
            if ( pressedTime > Setting.BUTTON_DOWN_REPEAT_START )
            {
                // Rewinding to start minus interval, not to zero, means only the repeat interval
                // of further holding is needed for the next repeat; the first repeat needs more
                // than the full start delay.
                pressedTime = Setting.BUTTON_DOWN_REPEAT_START - Setting.BUTTON_DOWN_REPEAT_TIMING;
                if ( repeatButton != null )
                {
                    // The coordinates are the raw mouse state, not relative to any offset.
                    repeatButton( this, new MouseEventArgs( state.X, state.Y ) );
                }
            }
        }

        protected virtual void Button_MouseDown( object sender, MouseEventArgs e )
        {
            if ( IsActive )
            {
                press = true;
            }
        }

        protected virtual void Button_MouseUp( object sender, MouseEventArgs e )
        {
            //onボタン状態
            if ( IsActive )
            {
                press = false;
            }
        }

        protected virtual void Button_MouseLeave( object sender, MouseEventArgs e )
        {
            if ( IsActive )
            {
                press = false;
                // Clearing the form's active control makes IsActive false, so a later left-up no
                // longer reaches Button_MouseUp.
                Form.ActiveControl = null;
            }
        }
    }
}
