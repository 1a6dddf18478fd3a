/*
 * Scrollable inventory column of ItemButtons. list gives the order of button names and controls
 * maps each name to its button. Rows are ITEM_SIZE pixels high and are restacked after every add
 * or remove, so the panel's height stays at the count times 32. Update and Draw walk list in
 * order, so the last name is drawn over the others. As a drop target, the panel takes buttons
 * dragged from another container and then asks that container to give them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control{
    public class ItemListPanel : AbstractListPanel, IDropItem {
	private const int ITEM_SIZE = 32;
	private bool initialized = false;
	
	private List<string> list = new List<string>();
	
	public ItemListPanel(string name, Rectangle rect) {
	    this.name = name;
	    this.dstRect = new Rectangle[] {rect};
	    controls = new Dictionary<string, Control>();
	    Initialize();
	}
	
	public override void Initialize() {
	    base.Initialize();
	    if (!initialized) {
		initialized = true;
            	AlphaChanged += new AlphaChangedEventHandler(alphaChanged);
	    }
        }
	
	protected void alphaChanged(object sender, AlphaChangedEventArgs e) {
            foreach (Control control in controls.Values) {
		control.Alpha = e.Alpha;
	    }
        }

	#region マウスイベントに関する処理
	public override void Update(GameTime gameTime,
        				   MouseState state,
        				   Point offset,
        				   Rectangle target)
	{
	    base.Update(gameTime, state, offset, target);
	    offset.X += X;
	    offset.Y += Y;
	    
	    //子供たちを更新していく
	    for(int i = 0;i < list.Count;i++) {
		Control control = controls[list[i]];
		// Children added without a Form inherit the panel's Form before their first update.
		if(control.Form == null) {
		    control.Form = Form;
		}
			
		// Only the child's top-left corner is tested, so a row that starts inside the panel's size
		// is updated even if it extends past it.
		if (control.X <= Width && control.Y <= Height) {
		    control.Update(gameTime, state, offset, target);
		}
	    }
	}
	#endregion マウスイベントに関する処理
		
	#region 描画処理に関わるメソッド
	public override void Draw(SpriteBatch batch,
        			  Rectangle parent,
        			  Point offset)
	{
		// 小要素であるアイテムの描画範囲を制限する
		parent.Width = Width;
		offset.X += X;
		offset.Y += Y;
		
		for (int i = 0; i < list.Count; i++) {
		    string str = list[i];
		    // Names whose button is no longer in controls are dropped from the order here.
		    if (!controls.ContainsKey(str)) {
			list.Remove(str);
			continue;
		    }
		    ItemButton item = controls[str] as ItemButton;
		    // The item's text is drawn 40 pixels to the right of the button's position.
		    Point pos = new Point(item.X + offset.X + 40,
		    			  item.Y + offset.Y);
		    FontDraw.Draw(item.Text, pos,
				  parent, item.ForeColor);
		    item.Draw(batch, parent, offset);
		}
	}
	#endregion 描画処理に関わるメソッド
	
	
	#region メソッド
	public override void Add(Entry item) {
	    if (item is ItemEntry) {
	    	Add(item as ItemEntry);
	    }
	}
	
	public void Add(ItemEntry item) {
	    ItemButton btn = item.Item;
	    // Clearing any existing entry of the same name first means re-adding a button moves it to
	    // the end instead of adding its key to controls twice.
	    if (list.Contains(btn.Name)) {
		list.Remove(btn.Name);
	    }
	    if (controls.ContainsKey(btn.Name)) {
		controls.Remove(btn.Name);
	    }
	    // The items after it move up to close its gap.
	    for (int i = 0; i < list.Count; i++) {
		if (controls.ContainsKey(list[i])) {
		    controls[list[i]].Y = i * ITEM_SIZE;
		}
	    }
	    
	    list.Add(btn.Name);
	    
	    // This runs before the button is added, so controls.Count is the number of other rows:
	    // with two 32-pixel buttons already present, the new one lands at Y 64.
	    btn.Y = controls.Count * item.Item.Height;
	    btn.ForeColor = item.Color;
	    btn.Contaner = this;
	    controls.Add(btn.Name, btn);
	    ajustHeight();
	    base.Add(item);
	}
	
	/// <summary>
	/// Height follows the row count: three buttons give 96 pixels and an empty panel gives 0.
	/// </summary>
	private void ajustHeight() {
	    int height = controls.Count * ITEM_SIZE;
	    this.rectangle.Height = height;
	    this.dstRect[0].Height = height;
	}
	
	public void Remove(Control control) {
	    Remove(control.Name);
	}
	public void Remove(IDragItem item) {
	    Remove(item as Control);
	}
	public void Remove(string key) {
	    if (list.Contains(key)) {
		list.Remove(key);
	    }
	    if(controls.ContainsKey(key)) {
		controls.Remove(key);
            }
            for (int i = 0; i < list.Count; i++) {
                string name = list[i];
		if (controls.ContainsKey(name)) {
		    controls[name].Y = i * ITEM_SIZE;
		} else {
		    list.Remove(name);
		}
            }
            ajustHeight();
            // The base is handed an Entry that carries the removed key.
            base.Remove(new Entry(key, Color.Wheat));
	}
		
	#endregion メソッド
	
	protected override void resized(object sender, ResizeEventArgs e) {
		// Only the width follows resizes; the height belongs to ajustHeight.
		dstRect[0].Width +=e.DiffWidth;
	}
	
	public void Drop(IDragItem item, Vector2 pos) {
	    if (item is ItemButton) {
		ItemButton btn = item as ItemButton;
		// The old container is read before Contaner is overwritten, so it can still be told to
		// remove the button once Add has run.
		IDropItem container = btn.Contaner;
		// Dropping a button onto the panel it already belongs to changes nothing.
		if (container == this) {
		    return;
		}
		btn.Contaner = this;
		// インベントリに登録
		Add(new ItemEntry(btn, btn.ForeColor));
		// 移動前の親から削除
		container.Remove(item);
	    }
	}
	public override void Clear() {
	    controls.Clear();
	    list.Clear();
	    ajustHeight();
	}
		
	public override void upScroll(int amount) {
	    // Scrolling moves the whole panel: upScroll raises Y, which shifts the rows down.
	    Y += amount;
	}
	public override void downScroll(int amount) {
	    Y -= amount;
	}
	public void TopChange(IDragItem item) {
	    //リストの末尾に持ってくることで前面に持ってくる
	    if (list.Contains(item.Name)) {
		// Moving a name to the end of list makes it the last one drawn; names not in list are
		// ignored.
		list.Remove(item.Name);
		list.Add(item.Name);
	    }
	}
    }
}
