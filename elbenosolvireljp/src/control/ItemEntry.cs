/*
 * List entry that carries an ItemButton and takes its label text from that button; the
 * parameterless constructor leaves Item null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace elbeno.solvirel.jp.control {
    public class ItemEntry : Entry {
	private ItemButton item;
	
	public ItemEntry() : base() {}
	public ItemEntry(ItemButton item, Color color) : base(item.Text, color) {
	    this.item = item;
	}
	
	public ItemButton Item {
	    get { return this.item; }
	    set { this.item = value;    }
	}
    }
}
