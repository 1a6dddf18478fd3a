/*
 * Base for check box controls, holding a label, text, foreground colour and checked state.
 * Initialize hooks the mouse and alpha events once. While the control is active, a left mouse
 * release flips the state and raises CheckChenged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// チェックボックスの実装クラスが取るIFです.
	/// </summary>
	public abstract class AbstractCheckBox : Control
	{
		#region 変数
		
		/// <summary>
		/// チェック状態が変更されたときの通知
		/// </summary>
		public event CheckChangedEventHandler CheckChenged;
		
		/// <summary>
		/// ラベル
		/// </summary>
		protected Label label;
		
		/// <summary>
		/// テキスト
		/// </summary>
		protected string text;

		/// <summary>
		/// 前景色
		/// </summary>
		protected Color foreColor;

		/// <summary>
		/// チェック状態
		/// </summary>
		protected bool check;
		
		private bool initialized = false;
		
		#endregion
		
		/// <summary>
		/// コンポーネントの初期化を行います.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			
			// The flag makes repeated Initialize calls add each handler only once, so one click
			// never toggles the box twice.
			if (!initialized)
			{
				initialized = true;
				MouseLeftUp += AbstractCheckBox_MouseUp;
				MouseLeave += AbstractCheckBox_MouseLeave;
				AlphaChanged += alphaChanged;
			}
		}
		
		/// <summary>
		/// マウスが離れたときのイベントハンドラ
		/// </summary>
		private void AbstractCheckBox_MouseLeave(object sender, MouseEventArgs e)
		{
			if (IsActive)
			{
				// Clearing the form's active control here means a later release outside the box no
				// longer passes the IsActive check in the mouse-up handler.
				Form.ActiveControl = null;
			}
		}
		
		/// <summary>
		/// マウスを離したときのイベントハンドラ
		/// </summary>
		protected virtual void AbstractCheckBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (IsActive)
			{
				// The toggle is raised with the new state. Nothing fires when no handler is
				// attached.
				check = !check;
				if (CheckChenged != null)
				{
					CheckChenged(this, new CheckChangedEventArgs(check));
				}
			}
		}
		
		/// <summary>
		/// 透明度変更時のイベントハンドラ
		/// </summary>
		private void alphaChanged(object sender, AlphaChangedEventArgs e)
		{
			// The label must be assigned before any alpha change, because the value is forwarded
			// to it without a null check.
			label.Alpha = e.Alpha;
		}
		
		#region テキストの操作
		
		/// <summary>
		/// テキストを取得・設定します.
		/// </summary>
		public string Text
		{
			get { return text; }
			// Only the field is stored here. The label is not updated by this setter.
			set { text = value; }
		}
		#endregion
		
		#region チェック状態の操作
		
		/// <summary>
		/// チェック状態を取得・設定します.
		/// </summary>
		public bool Checked
		{
			get { return check; }
			set
			{
				// The event fires on every assignment, even when the value is unchanged.
				check = value;
				if (CheckChenged != null)
				{
					CheckChenged(this, new CheckChangedEventArgs(check));
				}
			}
		}
		#endregion
	}
}
