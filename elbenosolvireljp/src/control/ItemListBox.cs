/*
 * List box of item buttons whose panel scrolls by pixels: panel.Y is 0 at the top and goes
 * negative as the content moves up. Items are created by name through ItemManager and added as
 * entries. Every scroll, resize and entry insertion or deletion ends in ajustSlider, which clamps
 * panel.Y and shows the slider only when the panel is taller than the box. Dragging the slider
 * maps its amount back to panel.Y.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using elbeno.solvirel.jp.item;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// アイテムを並べるリストボックス
	/// </summary>
	/// <remarks>パネルはピクセル単位でスクロールする</remarks>
	public class ItemListBox : AbstractListBox
	{
		/// <summary>
		/// 上下ボタンでスクロールする量(アイテム一つ分)
		/// </summary>
		private const int SCROLL = 32;

		#region コンストラクタ

		/// <param name="name">コントロールの名前</param>
		/// <param name="rect">リストボックスの座標とサイズ</param>
		/// <param name="foreColor">アイテム名の色</param>
		public ItemListBox(string name, Rectangle rect, Color foreColor)
		{
			controls = new Dictionary<string, Control>();

			this.name = name;
			this.foreColor = foreColor;
			dstRect = new Rectangle[] { rect };

			slider = new SliderBar("slider00001", new Rectangle(0, 0, rect.Width, rect.Height));
			slider.Visible = false;

			// The panel starts 0 high. Its width leaves room for the slider even while the slider
			// is hidden.
			panel = new ItemListPanel("panel00001", new Rectangle(0, 0, rect.Width - slider.Width, 0));
			// Deletion reuses the insert handler, so the slider is recalculated after removals as
			// well as additions.
			panel.DeleteEntry += new EntryEventHandler(insertEntry);

			controls.Add(panel.Name, panel);
			controls.Add(slider.Name, slider);

			Initialize();
		}

		#endregion

		#region メソッド

		/// <summary>
		/// アイテムを作成して追加する(登録されていない名前は追加しない)
		/// </summary>
		/// <param name="itemName">アイテム名</param>
		public void Add(string itemName)
		{
			ItemButton item = ItemManager.CreateItem(itemName);
			if (item != null)
			{
				panel.Add(new ItemEntry(item, foreColor));
			}
		}

		/// <summary>
		/// パネルをスクロールできる範囲に収め、はみ出す時だけスライダーバーを表示する
		/// </summary>
		private void ajustSlider()
		{
			// over is how far the panel overflows the box. With a 100-high box and a 160-high
			// panel, over is 60 and panel.Y is clamped to between -60 and 0. With an 80-high
			// panel, over is -20, Max gives at least 20 and Min gives 0, so a short panel sits at
			// the top.
			int over = panel.Height - Height;
			panel.Y = Math.Min(0, Math.Max(-over, panel.Y));

			if (over <= 0)
			{
				slider.Clear();
				slider.Visible = false;
				return;
			}

			slider.Visible = true;
			// Rate is the visible fraction of the panel, 100/160 = 0.625. Amount is the scrolled
			// fraction, so panel.Y -30 gives 30/60 = 0.5.
			slider.setRate((float)Height / panel.Height);
			slider.setAmount((float)-panel.Y / over);
		}

		protected override void resized(object sender, ResizeEventArgs e)
		{
			base.resized(sender, e);
			panel.Width = Width - slider.Width;
			ajustSlider();
		}

		#endregion

		#region イベントハンドラ

		public override void up_MouseDown(object sender, MouseEventArgs e)
		{
			// Scrolls by one item, 32 pixels, and the clamp in ajustSlider then keeps the panel in
			// range.
			panel.upScroll(SCROLL);
			ajustSlider();
		}

		public override void down_MouseDown(object sender, MouseEventArgs e)
		{
			panel.downScroll(SCROLL);
			ajustSlider();
		}

		public override void pageup_MouseDown(object sender, MouseEventArgs e)
		{
			// A page moves the panel by the box's full height in pixels.
			panel.upScroll(Height);
			ajustSlider();
		}

		public override void pagedown_MouseDown(object sender, MouseEventArgs e)
		{
			panel.downScroll(Height);
			ajustSlider();
		}

		/// <summary>
		/// アイテムが増えた時と減った時に呼ばれる
		/// </summary>
		protected override void insertEntry(object sender, EntryEventArgs e)
		{
			ajustSlider();
		}

		protected override void slider_MouseDrag(object sender, MouseEventArgs e)
		{
			// This is the inverse of setAmount: amount 0.5 with a 160-high panel in a 100-high box
			// gives panel.Y -30.
			panel.Y = -(int)(slider.Amount * (panel.Height - Height));
		}

		#endregion
	}
}
