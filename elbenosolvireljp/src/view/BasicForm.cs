using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.view
{
    /// <summary>
    /// Base screen; it owns the top-level controls and sends editing keys to the active control
    /// when that control takes text input.
    /// </summary>
    public abstract class BasicForm
    {
        protected List<Control> controls;
        protected string name;
        protected Control activeControl;
        protected ViewManager manager;

        /// <summary>
        /// The view size when the controls were last placed, and the size to place them for; Activate
        /// moves anchored controls by the difference.
        /// </summary>
        protected internal Size oldSize;
        protected internal Size newSize;

        /// <summary>
        /// Set by Control.MouseClick when a press lands on a control during this update.
        /// </summary>
        public bool IsMouseLeftDown { get; set; }
        public bool IsMouseRightDown { get; set; }

        /// <summary>
        /// The top-level controls, in drawing order (the last is in front).
        /// </summary>
        public List<Control> Controls {
            get {
                return controls;
            }
        }

        public string Name {
            get {
                return name;
            }
        }

        public Control ActiveControl {
            get {
                return activeControl;
            }
            // The controls losing and gaining the active state are told, and the top-level control
            // holding the new one comes to the front.
            set {
                if (activeControl == value) {
                    return;
                }
                Control old = activeControl;
                activeControl = value;
                if (old != null) {
                    old.ActiveChange ();
                }
                if (value != null) {
                    value.ActiveChange ();
                    Control top = controls.Find (control => Holds (control, value));
                    if (top != null) {
                        controls.Remove (top);
                        controls.Add (top);
                    }
                }
            }
        }

        public void Add (Control control)
        {
            // Sets the owning form so the control can reach the manager when drawing.
            control.Form = this;
            this.controls.Add (control);
        }

        public ViewManager Manager { get { return manager; } internal set { manager = value; } }

        public BasicForm (string name)
        {
            this.name = name;
            this.controls = new List<Control> ();
            this.oldSize = new Size (ViewManager.ViewWidth, ViewManager.ViewHeight);
            this.newSize = this.oldSize;
        }

        /// <summary>
        /// Places the anchored top-level controls for the change from oldSize to newSize.
        /// </summary>
        public virtual void Activate ()
        {
            Control.Anchor (controls, newSize.Width - oldSize.Width, newSize.Height - oldSize.Height);
            oldSize = newSize;
        }

        private static bool Holds (Control parent, Control control)
        {
            if (parent == control) {
                return true;
            }
            if (parent.Controls == null) {
                return false;
            }
            foreach (Control child in parent.Controls.Values) {
                if (Holds (child, control)) {
                    return true;
                }
            }
            return false;
        }

        public virtual void LoadContent ()
        {
        }

        public virtual void UnloadContent ()
        {
        }

        public virtual void Update (GameTime gameTime)
        {
            MouseState state = Mouse.GetState ();
            IsMouseLeftDown = false;
            IsMouseRightDown = false;
            // A copy is walked, since a press brings a control to the front of the list.
            foreach (Control control in controls.ToArray ()) {
                if (control.Visible) {
                    // Top-level controls are placed in screen coordinates, so they get a zero
                    // offset.
                    control.Update (gameTime, state, Point.Zero, ViewManager.ViewArea);
                }
            }
            // The press is raised on the control it made active, the last one under the mouse to take it.
            if (activeControl != null && IsMouseLeftDown) {
                activeControl.mouseLeftDown (activeControl, new MouseEventArgs (state.X, state.Y));
            }
            if (activeControl != null && IsMouseRightDown) {
                activeControl.mouseRightDown (activeControl, new MouseEventArgs (state.X, state.Y));
            }
        }

        public virtual void Draw (GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.Manager.SpriteBatch;
            // All controls draw inside one Begin/End pair; children must not call Begin
            // themselves.
            spriteBatch.Begin (SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (Control control in controls) {
                if (control.Visible) {
                    control.Draw (spriteBatch, ViewManager.ViewArea, Point.Zero);
                }
            }
            spriteBatch.End ();
        }

        /// <summary>
        /// Only Backspace, Delete, Left and Right are handled here; other keys are left to
        /// overrides.
        /// </summary>
        public virtual void KeyDownHandle (Keys key)
        {
            if (key == Keys.Back) {
                this.RemoveText ();
            } else if (key == Keys.Delete) {
                this.DeleteText ();
            } else if (key == Keys.Left) {
                this.MoveCorsor (-1);
            } else if (key == Keys.Right) {
                this.MoveCorsor (1);
            }
        }

        public virtual void KeyUpHandle (Keys key)
        {
        }

        public void InsertText (string text)
        {
            // When no control is active or it does not take text input, editing calls are dropped
            // silently.
            if (this.activeControl is IEnableIME) {
                IEnableIME control = this.activeControl as IEnableIME;
                control.InsertText (text);
            }
        }

        public void RemoveText ()
        {
            if (this.activeControl is IEnableIME) {
                IEnableIME control = this.activeControl as IEnableIME;
                control.RemoveText ();
            }
        }

        public void DeleteText ()
        {
            if (this.activeControl is IEnableIME) {
                IEnableIME control = this.activeControl as IEnableIME;
                control.DeleteText ();
            }
        }

        public void MoveCorsor (int amount)
        {
            if (this.activeControl is IEnableIME) {
                IEnableIME control = this.activeControl as IEnableIME;
                control.MoveCorsor (amount);
            }
        }
    }
}
