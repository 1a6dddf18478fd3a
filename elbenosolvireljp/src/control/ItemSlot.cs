/*
 * Concrete item slot with a single destination rectangle of the given size. Dropped items are
 * centred inside it.
 */
using Microsoft.Xna.Framework;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// アイテムスロットを表す部品です.
	/// </summary>
	public class ItemSlot : AbstractItemSlot
	{
		#region コンストラクタ
		
		/// <summary>
		/// サイズ指定のコンストラクタ
		/// </summary>
		/// <param name="name">部品名</param>
		/// <param name="size">部品サイズ</param>
		public ItemSlot(string name, Point size)
		{
			this.name = name;

			dstRect = new Rectangle[] { new Rectangle(0, 0, size.X, size.Y) };
			
			// Called here so the alpha handler is attached as soon as the slot is built.
			Initialize();
		}
		#endregion
		
		/// <summary>
		/// 要素を追加します(位置指定版).
		/// </summary>
		/// <param name="pos">挿入位置</param>
		public override void Add(IDragItem item, Vector2 pos)
		{	
			Add(item);
			
			// If the base Add refused the item because the slot is full or the item is not a
			// Control, it is left unpositioned.
			if (innerControl != item)
			{
				return;
			}

			if (item is Control)
			{
				Control control = item as Control;
				// Centring example: a slot 40 wide with a 32-wide item gives X = (40-32)/2 = 4.
				control.X = (Width - control.Width) / 2;
				control.Y = (Height - control.Height) / 2;
			}
		}
	}
}
