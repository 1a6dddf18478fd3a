/*
 * Builds the up button of a slider bar on the shared default texture, at the bar's top-left
 * corner. The static UP_RELEASE and UP_PRESSED source rectangles give its two looks, and
 * UP_RELEASE also gives its size, so both must be set before any UpButton is made.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// スライダーバーの上端に置く上ボタン
	/// </summary>
	public class UpButton : AbstractButton {
		internal static Rectangle UP_RELEASE;
		internal static Rectangle UP_PRESSED;

		public UpButton() {
			this.name = "up";
			this.texture = ViewManager.DEFAULT_TEXTURE;
			Rectangle rect = new Rectangle( 0, 0, UP_RELEASE.Width, UP_RELEASE.Height );

			this.release = new Rectangle[1] { UP_RELEASE };
			this.pressed = new Rectangle[1] { UP_PRESSED };
			this.dstRect = new Rectangle[1] { rect };
			this.srcRect = release;

			Initialize();
		}
	}
}
