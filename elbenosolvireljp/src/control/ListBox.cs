/*
 * Shows a text list as a ListPanel of Entry rows next to a SliderBar, both kept in controls and
 * framed by nine parts cut from the default texture. Adding rows and resizing go through resized,
 * which either hides the slider and widens the panel when all rows fit, or shows the slider and
 * narrows the panel. The scroll buttons move the panel and then push Index / (Count - Page) to the
 * slider. Dragging the slider goes the other way, turning its amount back into a start index with
 * calcIndex.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// リストボックスクラス
	/// </summary>
	public class ListBox : AbstractListBox
	{
		#region フィールド

		/// <summary>
		/// OUTER and INNER, with the control's bounds, are what Utility.SetRectangle uses to fill
		/// the nine srcRect and dstRect parts. dst receives a point from that same call.
		/// </summary>
		internal static Rectangle OUTER = new Rectangle(1, 1, 14, 14);
		internal static Rectangle INNER = new Rectangle(6, 6, 2, 2);
		private Point dst;
		
		#endregion
		
		#region コンストラクタ・デストラクタ

		/// <summary>
		/// 行をテキストベースとして扱うリストボックスのコンストラクタ
		/// </summary>
		/// <param name="name">コントロールの名前</param>
		/// <param name="rect">リストボックスの座標とサイズ</param>
		/// <param name="foreColor">リストボックステキストの色</param>
		public ListBox(string name, Rectangle rect, Color foreColor)
		{
			controls = new Dictionary<string, Control>();
			
			this.name = name;
			this.foreColor = foreColor;
			
			// 表示設定の初期化
			texture = ViewManager.DEFAULT_TEXTURE;
			// There are nine slots because SetRectangle fills nine frame parts. These parts are
			// computed again at the end of resized.
			srcRect = new Rectangle[9];
			dstRect = new Rectangle[9];
			Utility.SetRectangle(INNER, OUTER, rect, srcRect, dstRect, ref dst);
			
			// The slider starts hidden and at full size; resized shows it once there are more rows
			// than Page.
			slider = new SliderBar("slider00001", new Rectangle(0, 0, rect.Width, rect.Height));
			slider.Visible = false;
			
			// The panel's width leaves room for the slider, and its margins come from the sizes of
			// the first and last frame parts.
			panel = new ListPanel("panel00001", new Rectangle(0, 0, rect.Width - slider.Width, rect.Height));
			panel.Margin = new Margin(dstRect[0].Height, dstRect[0].Width,
			                          dstRect[8].Width, dstRect[8].Height);
			
			controls.Add(panel.Name, panel);
			controls.Add(slider.Name, slider);
			
			// 初期化
			Initialize();
		}

		#endregion
		
		#region メソッド

		/// <summary>
		/// リストボックスへ新しい行を追加する
		/// </summary>
		/// <param name="text">新しい行のテキスト</param>
		/// <param name="color">新しい行の文字列色</param>
		public void Add(string text, Color color)
		{
			panel.Add(new Entry(text, color));
			// Zero size differences make resized skip the base resize and only check again whether
			// scrolling is needed. While the slider is visible, insertEntry is left to update it.
			if (!slider.Visible)
			{
				resized(this, new ResizeEventArgs(0 , 0));
			}
		}

		/// <summary>
		/// コントロールサイズが変更されたときに
		/// 発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報 </param>
		protected override void resized(object sender, ResizeEventArgs e)
		{
			// Only an actual change in size resizes the base and matches the panel's height to the
			// list box.
			if (e.DiffWidth != 0 || e.DiffHeight != 0)
			{
				base.resized(sender, e);
				
				panel.Height = Height;
			}
			
			ListPanel p = panel as ListPanel;
			int page = p.Page;
			// diff is 0 when Page exceeds Count and otherwise equals Count, and dy is Count -
			// diff. For example, with Count 10 and Page 4, diff is 10 and dy is 0, and both of the
			// first two tests fail, so the last branch runs.
			int diff = page > p.Count ? 0 : p.Count;
			int dy = p.Count - diff;
			page -= p.Page;
			
			// All rows fit (for example, Count 3 and Page 4, since 5 > 3), so the view resets to
			// the top and the slider is cleared and hidden.
			if (p.Page + 1 > p.Count)
			{
				// 全体サイズが表示サイズ以下
				p.Index = 0;
				slider.Clear();
				if (slider.Visible)
				{
					slider.Visible = false;
				}
				panel.Width = Width;
				
			}
			else if (p.Page > diff)
			{
				// 表示開始行の位置調整が必要
				// ページ数分だけ表示開始行を下にずらす
				if (!slider.Visible)
				{
					slider.Visible = true;
				}
				
				panel.Width = Width - slider.Width;
				
				p.downScroll((p.Count - p.Page) + dy);
			}
			else
			{
				// 表示開始行の位置調整は不要
				
				if (!slider.Visible)
				{
					slider.Visible = true;
				}
				
				panel.Width = Width - slider.Width;
			
				// The slider is shown and the panel gives up its width, then the panel scrolls by
				// the computed offset.
				p.downScroll(page + dy);
			}
			
			// The slider rate is refreshed before the frame parts are cut again for the current
			// Rectangle.
			ajustHeight();
			
			// UIパート1つあたりのサイズを更新する
			Utility.SetRectangle(INNER, OUTER, Rectangle, srcRect, dstRect, ref dst);
		}

		/// <summary>
		/// スライダの量を計算する
		/// </summary>
		/// <returns>パネルコントロールに対するスライダコントロールの割合</returns>
		protected float calcRatio()
		{
			ListPanel p = panel as ListPanel;
			// Count - Page is how many rows can scroll. For example, with Count 10, Page 4 and
			// Index 3, the ratio is 3 / 6 = 0.5, and the guard returns 0 when nothing scrolls.
			float count = p.Count - p.Page;
			
			if (count == 0)
			{
				return 0;
			}
			
			return p.Index / count;
		}

		/// <summary>
		/// パネルに設定する表示位置を計算する
		/// </summary>
		/// <param name="ratio">パネルコントロールに対するスライダコントロールの割合</param>
		/// <returns>パネルに設定する表示位置</returns>
		protected int calcIndex(float ratio)
		{
			ListPanel p = panel as ListPanel;
			float count = p.Count - p.Page;
			
			if ((ratio == 0) || (count == 0))
			{
				return 0;
			}
			
			// This is the inverse of calcRatio, and the cast truncates. For example, with 6
			// scrollable rows, a ratio of 0.5 gives 3 and a ratio of 0.55 gives 3 (from 3.3).
			return (int)(count * ratio);
		}

		/// <summary>
		/// 上ボタンを押したときに発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		public override void up_MouseDown(object sender, MouseEventArgs e)
		{
			// Scroll one step, then move the slider to match the new index.
			panel.upScroll(1);
			
			slider.setAmount(calcRatio());
		}

		/// <summary>
		/// 下ボタンを押したときに発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		public override void down_MouseDown(object sender, MouseEventArgs e)
		{
			panel.downScroll(1);
			
			slider.setAmount(calcRatio());
		}

		/// <summary>
		/// ページ上ボタンを押したときに発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		public override void pageup_MouseDown(object sender, MouseEventArgs e)
		{
			ListPanel p = panel as ListPanel;
			
			// Page up and page down scroll by Page rows at a time.
			p.upScroll(p.Page);
			
			slider.setAmount(calcRatio());
		}

		/// <summary>
		/// ページ下ボタンを押したときに発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		public override void pagedown_MouseDown(object sender, MouseEventArgs e)
		{
			ListPanel p = panel as ListPanel;
			
			p.downScroll(p.Page);
			
			slider.setAmount(calcRatio());
		}

		/// <summary>
		/// 新しい行を挿入されたときに
		/// 発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		protected override void insertEntry(object sender, EntryEventArgs e)
		{
			// A new row changes Count, so the slider's rate and position are recomputed.
			ajustHeight();
		}

		/// <summary>
		/// スライダーボタンがドラッグされたときに
		/// 発生するイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発生源のオブジェクト</param>
		/// <param name="e">イベント発生に関する情報</param>
		protected override void slider_MouseDrag(object sender, MouseEventArgs e)
		{
			ListPanel p = panel as ListPanel;
			
			// The slider's amount is turned into a start row so that the panel follows the drag.
			p.setIndex(calcIndex(slider.Amount));
		}

		/// <summary>
		/// リストボックスの大きさを調整する
		/// </summary>
		private void ajustHeight()
		{
			ListPanel p = panel as ListPanel;
			
			float page = p.Page;
			float count = p.Count;
			
			// The values are floats so that page / count does not truncate. For example, 4 / 10
			// gives 0.4 instead of 0. When all rows fit, the slider is left untouched.
			if (0 < (count - page))
			{
				slider.setRate(page / count);
				
				slider.setAmount(calcRatio());
			}
		}
		
		#endregion
	}
}
