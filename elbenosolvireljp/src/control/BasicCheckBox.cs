/*
 * Draws a check box as a filled square whose color follows the check state, an outline frame over
 * it, and the label to its right. The constructor keeps the screen location in position and only
 * the size in rectangle, hooks the left-button press, and then builds the three textures in
 * Initalize. Each Draw picks the fill texture from check, then draws the frame and the text at the
 * parent offset.
 */
using elbeno.solvirel.jp.viewManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
    public class BasicCheckBox : AbstractCheckBox
    {
        private Color checkedColor;
        private Color uncheckColor;
        private Color frameColor;
        private Color foreColor;
        private Texture2D frameTexture;

        public BasicCheckBox(string name, string text, Rectangle rectangle, Color uncheckColor, Color checkedColor, Color frameColor, Color foreColor)
        {
            this.name = name;
            this.text = text;
            this.position = new Vector2(rectangle.X, rectangle.Y);
            // rectangle keeps only the size at origin 0,0; the drawn location is always position
            // plus the offset handed to Draw.
            this.rectangle = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
            this.uncheckColor = uncheckColor;
            this.checkedColor = checkedColor;
            this.frameColor = frameColor;
            this.foreColor = foreColor;

            this.MouseLeftDown += new MouseEventHandler(Button_MouseDown);

            Initalize();
        }

        public override void Initalize()
        {
            // The label starts 5 px past the box's right edge, e.g. a 16 px box puts the text 21
            // px right of position.
            this.margin.X = this.rectangle.Width + 5;
            this.margin.Y = 1;

            // All three textures are the box's size, so they stack exactly at the same point.
            checkedTexture = SpriteGenerator.CreateFillSquare(rectangle.Width, rectangle.Height, checkedColor);
            uncheckTexture = SpriteGenerator.CreateFillSquare(rectangle.Width, rectangle.Height, uncheckColor);
            frameTexture = SpriteGenerator.CreateSquare(rectangle.Width, rectangle.Height, frameColor);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Texture2D texture, Vector2 offset)
        {
            if (check)
            {
                spriteBatch.Draw(checkedTexture, position + offset, Color.White);
            }
            else
            {
                spriteBatch.Draw(uncheckTexture, position + offset, Color.White);
            }

            // The frame is drawn after the fill so the outline stays visible over either fill
            // color.
            spriteBatch.Draw(frameTexture, position + offset, Color.White);

            FontDraw.Draw(text, position + margin + offset, foreColor);
        }
    }
}
