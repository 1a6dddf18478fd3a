/*
 * Invisible rectangular drop zone: it draws nothing and passes every drop, removal and
 * bring-to-front request unchanged to the target given at construction.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace elbeno.solvirel.jp.control {
    public class ItemDropArea : Control, IDropItem {
	/// <summary>
	/// Receives every forwarded call; a null target makes each one throw.
	/// </summary>
	protected IDropItem target;
	
	public ItemDropArea(string name, Rectangle rect, IDropItem target) {
	    this.name = name;
	    this.target = target;
	    this.dstRect = new Rectangle[]{rect};
	    Initialize();
	}
		
	public override void Draw(SpriteBatch batch,
        			  Rectangle parent,
        			  Point offset) {
	}
	public void Drop(IDragItem item, Vector2 pos) {
	    target.Drop(item, pos);
	}
	public void Remove(IDragItem item) {
	    target.Remove(item);
	}
	public void TopChange(IDragItem item) {
	    target.TopChange(item);
	}
    }
}
