/*
 * Check box built from one box sprite and a Label child. The constructor places the box at pos and
 * the label to its right. Each Update, after the base update, switches the box's source rectangle
 * between the on and off regions of the texture according to check.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
    public class CheckBox : AbstractCheckBox {
	/// <summary>
	/// Shared default regions for the short constructor; Rectangle is a struct, so they are copied
	/// when that constructor runs and must be assigned before any CheckBox is built that way.
	/// </summary>
	internal static Rectangle ON;
	internal static Rectangle OFF;
	private Rectangle on, off;
        /// <summary>
        /// 簡易コンストラクタ
        /// 他のコンストラクタで必要とされるものはデフォルト値で設定される
        /// </summary>
        /// <param name="name">ボタンの名前</param>
        /// <param name="text">チェックボタンの横に表示する文字</param>
        /// <param name="pos">ボタンの位置</param>
	public CheckBox(string name, string text, Point pos, Color foreColor) :this(name, text, pos, foreColor, ViewManager.DEFAULT_TEXTURE, OFF, ON) {}

        /// <summary>
        /// checkBoxのコンストラクタ
        /// </summary>
        /// <param name="name">ボタンの名前</param>
        /// <param name="text">チェックボタンに表示する文字</param>
        /// <param name="pos">ボタンを設置する座標</param>
        /// <param name="foreColor">文字色</param>
        /// <param name="texture">チェックボタンのもとになるテクスチャ</param>
        /// <param name="off">チェックされていないときのテクスチャ</param>
        /// <param name="on">チェックされているときのテクスチャ</param>
	public CheckBox(string name, string text, Point pos, Color foreColor, Texture2D texture, Rectangle off, Rectangle on) {
		this.name = name;
		this.text = text;
		this.texture = texture;
		this.off = off;
		this.on = on;
		
		this.foreColor = foreColor;
		// The label starts 3 pixels past the box width, so a 16-pixel-wide on region puts it at x
		// 19.
		label = new Label("label", text, new Point(on.Width+3, 0), foreColor);
		controls = new Dictionary<string, Control>(1);
		controls.Add("label", label);
		
		// There is one source slot; it starts on the off region and Update overwrites it every
		// frame.
		srcRect = new Rectangle[] { off };
		// Destination 0 is the box, sized to the on region; destination 1 spans the label beside
		// it, 3 pixels wider than the label.
		dstRect = new Rectangle[] {new Rectangle(pos.X, pos.Y, on.Width, on.Height),
					   new Rectangle(pos.X + on.Width, pos.Y, label.Width+3, label.Height)};
		Initialize();
	}
        public override void Update(GameTime gameTime,
        				   MouseState state,
        				   Point offset,
        				   Rectangle target)
	{
	    // The base update runs first, so the sprite chosen below reflects check as it stands after
	    // that update.
	    base.Update(gameTime, state, offset, target);
	    if (check) {
		srcRect[0] = on;
	    }else {
		srcRect[0] = off;
	    }
	}
    }
}
