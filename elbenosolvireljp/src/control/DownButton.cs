/*
 * Builds the down button of a slider bar on the shared default texture. The static DOWN_RELEASE
 * and DOWN_PRESSED source rectangles give its two looks, and DOWN_RELEASE also gives its size, so
 * both must be set before any DownButton is made. It sits at x 0 and the given y, and starts in
 * the released look.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// スライダーバーの下端に置く下ボタン
	/// </summary>
	public class DownButton : AbstractButton {
		internal static Rectangle DOWN_RELEASE;
		internal static Rectangle DOWN_PRESSED;

		/// <param name="y">スライダーバー内のY座標</param>
		public DownButton( int y ) {
			this.name = "down";
			this.texture = ViewManager.DEFAULT_TEXTURE;
			Rectangle rect = new Rectangle( 0, y, DOWN_RELEASE.Width, DOWN_RELEASE.Height );

			this.release = new Rectangle[1] { DOWN_RELEASE };
			this.pressed = new Rectangle[1] { DOWN_PRESSED };
			this.dstRect = new Rectangle[1] { rect };
			this.srcRect = release;

			Initialize();
		}
	}
}
