/*
 * Base for list boxes made of a row panel and a slider bar, both held in the controls dictionary.
 * Initialize wires resizing, the slider's up, down, page and drag callbacks, the panel's
 * InsertEntry and alpha changes to handlers that subclasses fill in. Subclasses must create slider
 * and panel before Initialize runs, because it dereferences both. Update adds the box's position
 * to the offset and forwards the frame to each visible child, first handing any child without a
 * form this control's form.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// スライダーバー付きのリストボックスの基底クラス
	/// </summary>
	public abstract class AbstractListBox : Control
	{
		#region フィールド

		/// <summary>
		/// 文字色
		/// </summary>
		protected Color foreColor;

		/// <summary>
		/// 右端のスライダーバー
		/// </summary>
		protected SliderBar slider;

		/// <summary>
		/// 行を表示するパネル
		/// </summary>
		protected AbstractListPanel panel;

		private bool initialized;

		#endregion

		#region メソッド

		/// <summary>
		/// サイズ変更、スライダーバーの各ボタン、パネルへの行の挿入、透明度の変更を
		/// 各イベントハンドラに結び付ける
		/// </summary>
		/// <remarks>slider と panel を作ってから呼ぶ</remarks>
		public override void Initialize()
		{
			base.Initialize();

			if (!initialized)
			{
				initialized = true;
				Resized += new ResizeEventHandler(resized);
				// These are assigned, not added with +=, so each slider callback has exactly one
				// target, and a later assignment replaces it.
				slider.Up = new MouseEventHandler(up_MouseDown);
				slider.Down = new MouseEventHandler(down_MouseDown);
				slider.PageUp = new MouseEventHandler(pageup_MouseDown);
				slider.PageDown = new MouseEventHandler(pagedown_MouseDown);
				slider.Drag = new MouseEventHandler(slider_MouseDrag);
				panel.InsertEntry += new EntryEventHandler(insertEntry);
				AlphaChanged += new AlphaChangedEventHandler(alphaChanged);
			}
		}

		/// <summary>
		/// 自身と子コントロール(パネルとスライダーバー)を更新する
		/// </summary>
		public override void Update(GameTime gameTime, MouseState state, Point offset, Rectangle target)
		{
			base.Update(gameTime, state, offset, target);

			if (!enable || !visible)
			{
				return;
			}

			// Children are placed relative to the list box, so its own X and Y are added to the
			// offset. Point is a struct, so the caller's offset is unchanged.
			offset.X += X;
			offset.Y += Y;

			foreach (Control control in controls.Values)
			{
				if (control.Form == null)
				{
					control.Form = Form;
				}
				if (control.Visible)
				{
					control.Update(gameTime, state, offset, target);
				}
			}
		}

		/// <summary>
		/// スライダーバーを右端に、リストボックスの高さに合わせる
		/// </summary>
		protected virtual void resized(object sender, ResizeEventArgs e)
		{
			// Keeps the slider flush with the right edge. For a 200-wide box and a 16-wide slider,
			// slider.X becomes 184.
			slider.X = Width - slider.Width;
			slider.Height = Height;
		}

		private void alphaChanged(object sender, AlphaChangedEventArgs e)
		{
			foreach (Control control in controls.Values)
			{
				// Every child takes the box's alpha, so the panel and the slider fade with it.
				control.Alpha = e.Alpha;
			}
		}

		#endregion

		#region イベントハンドラ

		public abstract void up_MouseDown(object sender, MouseEventArgs e);

		public abstract void down_MouseDown(object sender, MouseEventArgs e);

		public abstract void pageup_MouseDown(object sender, MouseEventArgs e);

		public abstract void pagedown_MouseDown(object sender, MouseEventArgs e);

		protected abstract void insertEntry(object sender, EntryEventArgs e);

		protected abstract void slider_MouseDrag(object sender, MouseEventArgs e);

		#endregion
	}
}
