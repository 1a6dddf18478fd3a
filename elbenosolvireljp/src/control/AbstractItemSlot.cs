/*
 * A slot that holds at most one draggable control. It implements the drop target side of drag and
 * drop. Drop accepts an item through Add and then takes it out of its previous container. Update
 * and Draw pass the held control an offset moved by the slot's own position, so the child's X and
 * Y are relative to the slot. Alpha changes are converted from percent to a byte and passed on to
 * the child.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// アイテムスロットで実装クラスが取るIFです.
	/// </summary>
	public abstract class AbstractItemSlot : Control, IDropItem
	{
		#region 変数

		/// <summary>
		/// 保持する部品
		/// </summary>
		protected Control innerControl;

		/// <summary>
		/// 前景色
		/// </summary>
		protected Color foreColor;
		
		/// <summary>
		/// 初期化フラグ
		/// </summary>
		protected bool initialized = false;

		#endregion
		
		/// <summary>
		/// コンポーネントの初期化を行います.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			
			// The guard keeps the alpha handler from being attached more than once when Initialize
			// runs again.
			if (!initialized)
			{
				initialized = true;
				
				//透明度変更時のイベント
				AlphaChanged += AbstractItemSlot_AlphaChanged;
				
			}
		}
		
		#region メソッド

        /// <summary>
        /// 要素を追加します(位置指定版).
        /// </summary>
        /// <param name="pos">挿入位置</param>
		public virtual void Add(IDragItem item, Vector2 pos)
		{
			// The base version ignores the position. ItemSlot overrides it to centre the item.
			Add(item);
		}

        /// <summary>
        /// 要素を追加します.
        /// </summary>
		public virtual void Add(IDragItem item)
		{
			// A full slot refuses the item.
			if (innerControl != null || !(item is Control))
			{
				return;
			}
			// Only after passing the checks does the control join this slot's form, take its alpha
			// and record the slot as its container.
			innerControl = item as Control;
			innerControl.Form = Form;
			innerControl.Alpha = Alpha;
			item.Contaner = this;
		}

        /// <summary>
        /// ドロップされた要素を受け取り、元の入れ物から削除します.
        /// </summary>
		public void Drop(IDragItem item, Vector2 pos)
		{
			IDropItem container = item.Contaner;
			// Dropping an item back onto the slot that already holds it does nothing.
			if (container == this)
			{
				return;
			}
			Add(item, pos);
			// The old container gives up the item only if Add accepted it. When the slot was full
			// or the item was not a Control, it stays where it was.
			if (innerControl == item && container != null)
			{
				container.Remove(item);
			}
		}

		/// <summary>
		/// 要素は一つなので重なりの順は変わりません.
		/// </summary>
		public void TopChange(IDragItem item)
		{
		}

		/// <summary>
		/// 保持する部品をスロットの内側で更新します.
		/// </summary>
		public override void Update(GameTime gameTime, MouseState state, Point offset, Rectangle target)
		{
			base.Update(gameTime, state, offset, target);
			// The child receives input only while the slot is both enabled and visible. Drawing
			// below needs visibility alone.
			if (innerControl != null && enable && visible)
			{
				innerControl.Update(gameTime, state, new Point(offset.X + X, offset.Y + Y), target);
			}
		}

		/// <summary>
		/// 保持する部品をスロットの内側に描画します.
		/// </summary>
		public override void Draw(SpriteBatch batch, Rectangle parent, Point offset)
		{
			base.Draw(batch, parent, offset);
			if (innerControl != null && visible)
			{
				innerControl.Draw(batch, parent, new Point(offset.X + X, offset.Y + Y));
			}
		}
		
        /// <summary>
        /// 要素を削除します.
        /// </summary>
		public virtual void Remove(IDragItem item)
		{
			if (item == innerControl)
			{
				innerControl = null;
			}
		}
		#endregion
		
		#region イベントハンドラ
		
		/// <summary>
		/// 透明度変更のイベントハンドラ
		/// </summary>
		protected void AbstractItemSlot_AlphaChanged(object sender, AlphaChangedEventArgs e)
		{
			byte alpha;

			// e.Alpha is read as a percent. Values above 100 clamp to 255 and values below 0 clamp
			// to 0. For example, 50 gives 50*255/100 = 127.
			if (e.Alpha > 100)
			{
				alpha = 255;
			}
			else if (e.Alpha < 0)
			{
				alpha = 0;
			}
			else
			{
				alpha = (byte)(e.Alpha * 255 / 100);
			}

			// Only the alpha channel of the foreground colour changes. The child gets the raw
			// percent, so it can do its own conversion.
			foreColor = new Color(foreColor.R, foreColor.G, foreColor.B, alpha);
			
			//子供の透明度も変更
			if (innerControl != null)
			{
				innerControl.Alpha = e.Alpha;
			}
		}
		#endregion
	}
}
