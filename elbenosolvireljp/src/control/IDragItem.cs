using System.Windows.Forms;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// Summary description for IDragItem.
	/// </summary>
	public interface IDragItem
	{
		string Name
		{
			get;
		}
		/// <summary>
		/// The drop target that currently holds this item.
		/// </summary>
		IDropItem Contaner
		{
			get;
			set;
		}
	}
}
