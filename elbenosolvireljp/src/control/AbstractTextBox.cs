using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// テキストボックスです.
	/// </summary>
	public abstract class AbstractTextBox : Control, IEnableIME
	{
		#region 変数
		
		/// <summary>
		/// テキストが変更されたときの通知
		/// </summary>
		public event InputEventHandler TextChanged;
		
		/// <summary>
		/// 入力中の文字
		/// </summary>
		protected string text;
		
		/// <summary>
		/// テキストの色
		/// </summary>
		protected Color foreColor;
		
		/// <summary>
		/// 編集中のテキストの色
		/// </summary>
		protected Color editColor;
		
		/// <summary>
		/// 編集中の開始位置
		/// </summary>
		protected int start;
		
		/// <summary>
		/// カーソルの位置
		/// </summary>
		protected int cursor;
		
		/// <summary>
		/// 背景色
		/// </summary>
		protected Texture2D texBack;
		
		#endregion
		
		#region テキストの操作
		
		/// <summary>
		/// テキストを設定・取得します.
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				// Assigning null throws here; the cursor moves to the end and the edit start to the
				// beginning, from where drawing scrolls it to keep the cursor in view.
				cursor = text.Length;
				start = 0;
				if (TextChanged != null)
				{
					TextChanged(this, new StringEventArgs(text));
				}
			}
		}
		
		/// <summary>
		/// テキスト色を設定・取得を行います.
		/// </summary>
		public Color ForeColor
		{
			get{ return foreColor; }
			set{ foreColor = value; }
		}
		
		/// <summary>
		/// 編集中テキスト色を設定・取得を行います.
		/// </summary>
		public Color EditColor
		{
			get { return editColor; }
			set { editColor = value; }
		}
		
		/// <summary>
		/// テキストを挿入します.
		/// </summary>
        /// <param name="text">入力文字列</param>
		public void InsertText(string text)
		{
			// Requires text to be non-null and cursor within 0..Length.
			this.text = this.text.Insert(cursor, text);
			cursor += text.Length;
			if (TextChanged != null)
			{
				TextChanged(this, new StringEventArgs(this.text));
			}
		}
		
		/// <summary>
        /// テキストを削除します.
		/// </summary>
		public void RemoveText()
		{
			if (text != null && cursor > 0)
			{
				// Backspace: removes the character before the cursor; TextChanged fires even when
				// nothing was removed.
				text = text.Remove(--cursor, 1);
			}
			if (TextChanged != null)
			{
				TextChanged(this, new StringEventArgs(text));
			}
			// Keeps start never past the cursor.
			if (cursor < start)
			{
				start = cursor;
			}
		}
		
		/// <summary>
        /// カーソルの右側のテキストを削除します.
		/// </summary>
		public void DeleteText()
		{
			// Forward delete; nothing happens at the end of the text.
			if (text != null && text.Length != 0 && cursor != text.Length)
			{
				text = text.Remove(cursor, 1);
			}
			if (TextChanged != null)
			{
				TextChanged(this, new StringEventArgs(text));
			}
		}
		
		/// <summary>
        /// カーソルを指定した分移動させます.
		/// </summary>
        /// <param name="amount">移動量</param>
		public void MoveCorsor(int amount)
		{
			int c = cursor + amount;
			// A move that would leave 0..Length is ignored entirely rather than clamped.
			if (0 <= c && c <= text.Length)
			{
				cursor = c;
			}
			if (cursor < start)
			{
				start = cursor;
			}
		}
		#endregion
	}
}
