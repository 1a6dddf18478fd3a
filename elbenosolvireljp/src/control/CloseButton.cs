/*
 * Builds a dialog's close button from the default texture at the given point, sized like the
 * CLOSE_BUTTON region, which serves as both the released and the pressed image, so pressing it
 * shows no visual change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
    public class CloseButton : AbstractButton
    {
        internal static Rectangle CLOSE_BUTTON;

        public CloseButton(Point pos)
        {
            this.name = "CLOSE00001";
            this.texture = ViewManager.DEFAULT_TEXTURE;
            Rectangle rect = new Rectangle(pos.X, pos.Y, CLOSE_BUTTON.Width, CLOSE_BUTTON.Height);

            release = new Rectangle[] { CLOSE_BUTTON };
	        pressed = new Rectangle[] { CLOSE_BUTTON };
		    dstRect = new Rectangle[] { rect };
            srcRect = release;

            Initialize();
        }
    }
}
