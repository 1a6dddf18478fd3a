/*
 * Builds a drag button from a name, a display text and one destination rectangle, then runs the
 * shared initialization.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// ドラッグボタンクラス
	/// </summary>
	public class DragButton : AbstractDragButton
	{
		public DragButton(string name, string text, Rectangle rectangle) : base()
		{
			this.name = name;
			this.text = text;
			dstRect = new Rectangle[]{rectangle};
			Initialize();
		}
	}
}
