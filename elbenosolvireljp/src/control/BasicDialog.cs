/*
 * A movable dialog: a 20 px drag-button title bar on top, a filled background below it, a frame
 * around the whole area, and child controls kept by name. Update records the parent offset, which
 * the title-bar handlers use to turn screen mouse coordinates into the dialog's own position. A
 * press stores where inside the dialog it was grabbed, and each drag moves the dialog so that
 * point stays under the mouse. Children are drawn and updated at the dialog's position plus that
 * offset.
 */
using System;
using System.Collections.Generic;
using elbeno.solvirel.jp.viewManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
    public class BasicDialog : Control, IContainer
    {
        private Dictionary<string, Control> controls;
        private BasicDragButton titleBar;
        private Texture2D background;
        private Texture2D frameImage;
        private Color fore;
        private Color back;
        private Color frame;
        private string text;
        private Vector2 offset;
        private Vector2 dragPos;

        public BasicDialog (string name, string text, Rectangle rectangle, Color backColor, Color frameColor, Color foreColor)
        {
            // The dictionary must exist before Initalize runs, since Initalize adds the title bar
            // to it.
            this.controls = new Dictionary<string, Control> ();

            this.name = name;
            this.text = text;
            this.position = new Vector2 (rectangle.X, rectangle.Y);
            this.rectangle = new Rectangle (0, 0, rectangle.Width, rectangle.Height);
            this.back = backColor;
            this.frame = frameColor;
            this.fore = foreColor;

            Initalize ();
        }

        public void Initalize ()
        {
            // The title bar spans the full width at the dialog's origin; child rectangles are
            // relative to the dialog, not the screen.
            titleBar = new BasicDragButton("title", text, new Rectangle(0, 0, this.rectangle.Width, 20), back, Color.SkyBlue, frame, fore);
            titleBar.MouseLeftDown += this.titleBar_MouseLeftDown;
            titleBar.MouseDrag += this.titleBar_MouseDrag;
            // The background is 20 px shorter and drawn 20 px lower in Draw, so it fills only the
            // area under the title bar.
            background = SpriteGenerator.CreateFillSquare(rectangle.Width, rectangle.Height - 20, back);
            frameImage = SpriteGenerator.CreateSquare(rectangle.Width, rectangle.Height, frame);

            // The title bar is an ordinary child, so the loops in Draw and Update draw it and
            // deliver its mouse events.
            Add(titleBar);
        }

        public override void Draw (GameTime gameTime, SpriteBatch spriteBatch, Texture2D texture, Vector2 offset)
        {
            Vector2 pos = this.position + offset;
            pos.Y += 20;
            spriteBatch.Draw (background, pos, Color.White);
            spriteBatch.Draw (frameImage, this.position + offset, Color.White);

            foreach (Control control in controls.Values) {
                // Add copies form when the control is added, which may still be null if the dialog
                // had no form then; it is filled in here on first use.
                if (control.form == null) {
                    control.form = form;
                }
                if (control.Visible) {
                    control.Draw(gameTime, spriteBatch, texture, this.position + offset);
                }
            }
        }

        public override void Update(GameTime gameTime, Vector2 offset)
        {
            base.Update(gameTime, offset);

            // Saved so the title-bar handlers, which receive screen coordinates, can subtract the
            // same offset Update placed the dialog with.
            this.offset = offset;

            foreach (Control control in controls.Values) {
                if (control.form == null) {
                    control.form = form;
                }
                if (control.Visible) {
                    control.Update(gameTime, this.position + offset);
                }
            }
        }

        public void Add (Control control)
        {
            control.form = form;
            // Names are the dictionary keys, so adding a second control with an existing name
            // throws ArgumentException.
            controls.Add (control.Name, control);
        }

        public void Remove (Control control)
        {
            throw new System.Exception ("未実装");
        }

        public void Remove (string name)
        {
            throw new System.Exception ("未実装");
        }

        void titleBar_MouseLeftDown (object sender, MouseEventArgs e)
        {
            // dragPos is the grab point relative to the dialog's top-left corner, e.g. a press at
            // X 150 with offset 100 and dialog X 30 gives 20.
            this.dragPos.X = e.X - this.position.X - this.offset.X;
            this.dragPos.Y = e.Y - this.position.Y - this.offset.Y;
        }

        protected void titleBar_MouseDrag (object sender, MouseEventArgs e)
        {
            // Example: parent offset 100, press at screen X 150 on a dialog at X 30 gives dragPos
            // 20; moving to 170 sets X to 170 - 20 - 100 = 50.
            this.position.X = e.X - dragPos.X - this.offset.X;
            this.position.Y = e.Y - dragPos.Y - this.offset.Y;
        }
    }
}
