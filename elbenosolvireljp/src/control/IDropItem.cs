/*
 * Contract for drop targets: accept a dragged item at a position, raise it, or remove it.
 */
using System.Windows.Forms;
using Microsoft.Xna.Framework;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// IDropItem の概要の説明です。
	/// </summary>
	public interface IDropItem
	{
		void Drop(IDragItem item, Vector2 pos);
		void TopChange(IDragItem item);
		void Remove(IDragItem item);
	}
}
