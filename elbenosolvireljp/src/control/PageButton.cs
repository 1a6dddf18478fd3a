/*
 * A single-slice button on the default texture whose release and pressed looks are the static
 * PAGE_RELEASE and PAGE_PRESSED regions. It starts at pos with the release width and zero height,
 * and each resize makes the control's rectangle its destination.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
	public class PageButton : AbstractButton {
		internal static Rectangle PAGE_RELEASE;
		internal static Rectangle PAGE_PRESSED;

		public PageButton( string name, Point pos ) {
			this.name = name;
			this.texture = ViewManager.DEFAULT_TEXTURE;
			Rectangle rect = new Rectangle( pos.X, pos.Y, PAGE_RELEASE.Width, 0 );

			this.release = new Rectangle[1] { PAGE_RELEASE };
			this.pressed = new Rectangle[1] { PAGE_PRESSED };
			this.dstRect = new Rectangle[1] { rect };
			this.srcRect = release;

			this.Resized += new ResizeEventHandler(resized);
			Initialize();
		}

		#region PageButtonメソッド

		protected void resized( object sender, ResizeEventArgs e ) {
			this.dstRect[0] = this.rectangle;
		}

		#endregion
	}
}
