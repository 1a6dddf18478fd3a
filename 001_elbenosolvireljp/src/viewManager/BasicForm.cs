using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.viewManager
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

        public string Name {
            get {
                return name;
            }
        }

        public Control ActiveControl {
            get {
                return activeControl;
            }
            set {
                activeControl = value;
            }
        }

        public void Add (Control control)
        {
            // Sets the owning form so the control can reach the manager when drawing.
            control.form = this;
            this.controls.Add (control);
        }

        public ViewManager Manager { get { return manager; } internal set { manager = value; } }

        public BasicForm (string name)
        {
            this.name = name;
            this.controls = new List<Control> ();
        }

        public virtual void LoadContent ()
        {
        }

        public virtual void UnloadContent ()
        {
        }

        public virtual void Update (GameTime gameTime)
        {
            foreach (Control control in controls) {
                if (control.Visible) {
                    // Top-level controls are placed in screen coordinates, so they get a zero
                    // offset.
                    control.Update (gameTime, Vector2.Zero);
                }
            }
        }

        public virtual void Draw (GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.Manager.SpriteBatch;
            Texture2D controlTexture = this.Manager.ControlTexture;
            // All controls draw inside one Begin/End pair; children must not call Begin
            // themselves.
            spriteBatch.Begin ();
            foreach (Control control in controls) {
                if (control.Visible) {
                    control.Draw (gameTime, spriteBatch, controlTexture, Vector2.Zero);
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
