/*
 * Shows text lines scrolled by whole lines. index is the first visible line, and Page is how many
 * lines fit inside the margin. upScroll, downScroll and the scroll in Add all go through setIndex,
 * which keeps index between 0 and the first line of the last page. Draw writes lines from index
 * onward, clipped to the area inside the margin and to the parent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// 文字列の行を並べて表示するパネル
	/// </summary>
	public class ListPanel : AbstractListPanel
	{
		#region フィールド

		/// <summary>
		/// 保持している行
		/// </summary>
		private List<Entry> entries = new List<Entry>();

		/// <summary>
		/// 表示する先頭の行
		/// </summary>
		private int index;

		#endregion

		#region コンストラクタ

		/// <param name="name">パネルの名前</param>
		/// <param name="rect">パネルの座標とサイズ</param>
		public ListPanel(string name, Rectangle rect)
		{
			this.name = name;
			this.dstRect = new Rectangle[] { rect };
			Initialize();
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 一行の高さ
		/// </summary>
		private static int LineHeight
		{
			// The line height is the height of the '!' glyph.
			get { return FontDraw.GetSize('!').Height; }
		}

		/// <summary>
		/// マージンの内側に収まる行数
		/// </summary>
		public int Page
		{
			// Example: height 100, margin height 10 and line height 15 give 90/15 = 6 lines. Max
			// returns 0 when the margin is taller than the panel.
			get { return Math.Max(0, (Height - margin.Height) / LineHeight); }
		}

		/// <summary>
		/// 保持している行数
		/// </summary>
		public int Count
		{
			get { return entries.Count; }
		}

		/// <summary>
		/// 表示する先頭の行
		/// </summary>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 行を追加する。最後の行を表示していた時は新しい行が見えるように一行進める
		/// </summary>
		public override void Add(Entry item)
		{
			entries.Add(item);
			// Count equal to index + Page + 1 means the previous last line was at the bottom of
			// the view. With index 0 and Page 6, the seventh line moves index to 1 so the new line
			// shows. Otherwise the view stays where it was.
			if (entries.Count == index + Page + 1)
			{
				downScroll(1);
			}
			base.Add(item);
		}

		public override void Clear()
		{
			entries.Clear();
			index = 0;
		}

		/// <summary>
		/// 先頭の行を戻す(0 で止まる)
		/// </summary>
		public override void upScroll(int amount)
		{
			setIndex(index - amount);
		}

		/// <summary>
		/// 先頭の行を進める(最後のページで止まる)
		/// </summary>
		public override void downScroll(int amount)
		{
			setIndex(index + amount);
		}

		/// <summary>
		/// 先頭の行を 0 から最後のページの先頭までの間で設定する
		/// </summary>
		public void setIndex(int index)
		{
			// Example: 10 lines with Page 6 allow index 0 to 4. With fewer lines than a page,
			// Count - Page is negative and Max gives 0.
			this.index = Math.Max(0, Math.Min(index, Count - Page));
		}

		/// <summary>
		/// 先頭の行から、各行をその色でマージンの内側に描画する
		/// </summary>
		public override void Draw(SpriteBatch batch, Rectangle parent, Point offset)
		{
			if (!visible)
			{
				return;
			}

			Point pos = new Point(X + offset.X + margin.Left, Y + offset.Y + margin.Top);
			Rectangle area = new Rectangle(pos.X, pos.Y, Width - margin.Width, Height - margin.Height);
			// Clipping to the parent cuts lines where the panel is partly hidden.
			area = Rectangle.Intersect(area, parent);

			// Stops at the end of the page or at the last line, whichever comes first.
			for (int i = index; i < Math.Min(Count, index + Page); i++)
			{
				Color c = entries[i].Color;
				// The text fades with the panel.
				FontDraw.Draw(entries[i].Text, pos, area, new Color(c.R, c.G, c.B, color.A));
				pos.Y += LineHeight;
			}
		}

		protected override void resized(object sender, ResizeEventArgs e)
		{
			// Only copies the new rectangle into dstRect. index keeps its value until the next
			// scroll or Add clamps it to the new Page.
			dstRect[0] = rectangle;
		}

		#endregion
	}
}
