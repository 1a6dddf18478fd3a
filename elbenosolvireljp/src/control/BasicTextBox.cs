/*
 * A single-line editable text box that takes typed text and edit keys through IEnableIME. It keeps
 * the text, a cursor index where edits happen, and start, the first character shown while active.
 * Draw splits the text at the cursor, draws the edit marker at the cursor point through the form's
 * manager, and advances start when that point passes the right edge. RemoveText and MoveCorsor
 * pull start back when the cursor moves before it. Each edit and each Text assignment raises
 * TextChanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.viewManager;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
    public class BasicTextBox : Control, IEnableIME
    {
        public event InputEventHandler TextChanged;
        protected string text;
        protected Color foreColor;
        protected Color editColor;
        protected Color backColor;
        protected Color frameColor;
        protected Texture2D backTexture;
        protected Texture2D frameTexture;
        private Vector2 margin;
        /// <summary>
        /// start is the index of the first character drawn while active; it stays at or below
        /// cursor, which ranges from 0 to the text length.
        /// </summary>
        private int start;
        private int cursor;

        public string Text {
            get {
                return text;
            }
            set {
                text = value;
                // A new value puts the cursor at its end and the view back at the first character;
                // the next active Draw scrolls it if the cursor point overflows.
                this.cursor = text.Length;
                this.start = 0;
                if (TextChanged != null) {
                    TextChanged(this, new StringEventArgs(text));
                }
            }
        }

        public Color ForeColor {
            get {
                return foreColor;
            }
            set {
                foreColor = value;
            }
        }

        public Color EditColor {
            get {
                return editColor;
            }
            set {
                editColor = value;
            }
        }

        public BasicTextBox (string name, Rectangle rectangle, Color backColor, Color editColor, Color frameColor, Color foreColor)
        {
            this.name = name;
            this.position = new Vector2 (rectangle.X, rectangle.Y);
            this.rectangle = new Rectangle (0, 0, rectangle.Width, rectangle.Height);
            this.backColor = backColor;
            this.editColor = editColor;
            this.foreColor = foreColor;
            this.frameColor = frameColor;

            Initalize ();
        }

        public void Initalize ()
        {
            this.text = string.Empty;
            // Text is inset 5 px from the left and 3 px from the top of the box.
            this.margin = new Vector2 (5, 3);
            this.backTexture = SpriteGenerator.CreateFillSquare (rectangle.Width, rectangle.Height, backColor);
            this.frameTexture = SpriteGenerator.CreateSquare (rectangle.Width, rectangle.Height, frameColor);
        }

        public override void Draw (GameTime gameTime, SpriteBatch spriteBatch, Texture2D texture, Vector2 offset)
        {
            spriteBatch.Draw (backTexture, position + offset, this.color);
            spriteBatch.Draw (frameTexture, position + offset, this.color);
            // p2 is the box's bottom-right corner, passed to each FontDraw.Draw call along with
            // the start point.
            Vector2 p2 = new Vector2 (position.X + rectangle.Width, position.Y + rectangle.Height);
            Vector2 p1 = position + margin;
            p2 += offset;
            p1 += offset;

            if (this.IsActive) {

                // The Substring length is cursor - start, which the start adjustments in
                // RemoveText and MoveCorsor keep from going negative.
                string prefix = this.text.Substring (start, this.cursor - start);
                string postfix = this.text.Substring (this.cursor);

                // p1 becomes the point where the prefix ends, i.e. the cursor point; the postfix's
                // end point is discarded, so the overflow check below measures the cursor, not the
                // end of the text.
                p1 = FontDraw.Draw (prefix, p1, p2, foreColor);

                FontDraw.Draw (postfix, p1, p2, foreColor);

                form.Manager.DrawText (p1, foreColor, editColor, backTexture);

            } else {
                // When inactive, the whole text is drawn from its first character, ignoring start.
                p1 = FontDraw.Draw (this.text, p1, p2, foreColor);
            }
            // When the active text runs past the right edge, start is advanced by whole characters
            // until the overflow is used up, scrolling the view left on the next frame.
            if (this.IsActive && p1.X > p2.X) {
                // Example: an overflow of 12 with 8 px characters subtracts twice (12 to 4 to -4),
                // so start moves ahead by two characters.
                float remain = p1.X - p2.X;
                int iStart = start;
                for (int i = start; i < text.Length; i++) {
                    if (remain < 0) {
                        break;
                    }
                    remain -= FontDraw.GetSize (text [i]).X;
                    iStart++;
                }
                start = iStart;
            }
        }

        public void InsertText (string text)
        {
            // Insertion happens at the cursor, and the cursor moves past the inserted text;
            // scrolling is left to Draw.
            this.text = this.text.Insert (this.cursor, text);
            this.cursor += text.Length;
            if (TextChanged != null) {
                TextChanged (this, new StringEventArgs (this.text));
            }
        }

        public void RemoveText ()
        {
            if (this.text != null && this.cursor > 0) {
                // Backspace removes the character before the cursor and moves the cursor back; at
                // 0 nothing changes, but TextChanged is still raised.
                this.text = this.text.Remove (--this.cursor, 1);
            }
            if (TextChanged != null) {
                TextChanged (this, new StringEventArgs (text));
            }

            if (cursor < start) {
                start = cursor;
            }
        }

        public void DeleteText ()
        {
            // Delete removes the character at the cursor and leaves the cursor in place; at the
            // end of the text nothing is removed.
            if (this.text != null && this.text.Length != 0 && this.cursor != this.text.Length) {
                this.text = this.text.Remove (this.cursor, 1);
            }
            if (TextChanged != null) {
                TextChanged (this, new StringEventArgs (text));
            }
        }

        public void MoveCorsor (int amount)
        {
            int position = this.cursor + amount;

            // Moves that would leave 0 to Length are ignored, e.g. Left at cursor 0 keeps it at 0.
            if (0 <= position && position <= this.text.Length) {
                this.cursor = position;
            }
            if (cursor < start) {
                start = cursor;
            }
        }
    }
}
