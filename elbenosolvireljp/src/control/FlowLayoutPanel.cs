/*
 * Lays child controls out left to right in rows, wrapping to a new row when a control would pass
 * the panel's width. The next field holds where the next control goes and maxHeight holds the
 * tallest control in the current row. Removal rebuilds the whole layout by re-adding the remaining
 * controls in their original order, starting from the origin. Dialog controls are ignored on add,
 * and drawing paints a translucent blue fill over the panel's area after the base draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// フローレイアウトパネルクラス
	/// </summary>
	public class FlowLayoutPanel : AbstractPanel
	{
		/// <summary>
		/// Top-left position, relative to the panel, where the next added control is placed.
		/// </summary>
		protected Point next;
		/// <summary>
		/// Height of the tallest control in the current row; it is added to next.Y when a row
		/// wraps.
		/// </summary>
		protected int maxHeight;
		
		#region コンストラクタ・デストラクタ

		/// <summary>
		/// フローレイアウトパネル
		/// </summary>
		/// <param name="name">フローレイアウトパネルの名前</param>
		/// <param name="rect">フローレイアウトパネルの座標とサイズ</param>
		public FlowLayoutPanel(string name, Rectangle rect)
		{
			// コントロールの登録
			this.name = name;
			controls = new System.Collections.Generic.Dictionary<string, Control>();
			
			// 表示設定の初期化
			srcRect = new Rectangle[1];
			dstRect = new Rectangle[1];
			dstRect[0] = rect;
			
			Initialize();
		}

		/// <summary>
		/// コントロールを追加する
		/// </summary>
		/// <param name="control">追加するコントロール</param>
		public override void Add(Control control)
		{
			// Dialogs are dropped silently and are never positioned.
			if (control is AbstractDialog)
			{
				return;
			}
			
			control.Form = Form;
			control.Alpha = Alpha;
			
			// Dictionary.Add throws on a duplicate name, while list keeps the insertion order that
			// Remove replays.
			controls.Add(control.Name, control);
			list.Add(control.Name);
			
			// 座標を設定する
			control.X = next.X;
			control.Y = next.Y;
			
			// 次の座標を計算する
			next.X += control.Width;
			// 最大幅を超えていたら改行処理を行う
			if (rectangle.Width < next.X)
			{
				// 次の座標を改行設定にする
				next.X = 0;
				// For example, with a panel width of 100, next.X at 80 and a control 30 wide,
				// next.X becomes 110, so the control moves to x 0 on the next row and next.X
				// becomes 30.
				next.Y += maxHeight;
				maxHeight = 0;
				
				// 座標を更新する
				control.X = next.X;
				control.Y = next.Y;
				
				// 次のコントロールの位置を計算する
				next.X += control.Width;
			}
			
			// 最大高さの更新
			if (maxHeight < control.Height)
			{
				maxHeight = control.Height;
			}
		}
		
		/// <summary>
		/// コントロールを削除する
		/// </summary>
		/// <param name="control">削除するコントロール</param>
		public override void Remove(Control control)
		{
			Remove(control.Name);
		}

		/// <summary>
		/// コントロールを削除する
		/// </summary>
		/// <param name="name">削除するコントロールの名前</param>
		public override void Remove(string name)
		{
			if (!controls.ContainsKey(name))
			{
				return;
			}
			controls.Remove(name);
			list.Remove(name);
			
			// 残りのコントロールを先頭から順に並べ直す
			string[] names = list.ToArray();
			// Layout state is reset so that the replayed Add calls lay the rows out again from (0,
			// 0).
			list.Clear();
			next = new Point(0, 0);
			maxHeight = 0;
			foreach (string key in names)
			{
				Control control = controls[key];
				// The entry is taken out first because Add puts it back with Dictionary.Add, which
				// would throw on an existing key.
				controls.Remove(key);
				Add(control);
			}
		}

		/// <summary>
		/// 画面に表示する
		/// </summary>
		/// <param name="batch">スプライトバッチ</param>
		/// <param name="parent">親パネルやビューの座標</param>
		/// <param name="offset">親パネルやビューのオフセット座標</param>
		public override void Draw(SpriteBatch batch, Rectangle parent, Point offset)
		{
			// 親の座標を取得する
			base.Draw(batch, parent, offset);
			
			// 親の座標から自分の座標を取得する
			Rectangle src = rectangle;
			src.X += parent.X;
			src.Y += parent.Y;
			
			// テストのため半透明表示しておく
			Color c = new Color(0, 0, 255, 100);
			batch.Draw(ViewManager.DEFAULT_TEXTURE, src, new Rectangle(11, 69, 39, 32), c);
		}

		#endregion
	}
}
