using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control
{
	/// <summary>
	/// ラベルクラス
	/// </summary>
	public class Label : Control
	{
		/// <summary>
		/// Text measurement happens once in the constructor. Setting Text later does not resize
		/// dstRect.
		/// </summary>
		protected string text;
		
		#region プロパティ

		/// <summary>
		/// コントロールの表示テキスト
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			
			set
			{
				text = value;
				
				// 拡張性を残すためTextRenderer.MeasureTextは使用しない
			}
		}
		
		#endregion
		
		#region コンストラクタ・デストラクタ

		/// <summary>
		/// ラベルのコンストラクタ
		/// </summary>
		/// <param name="name">ラベルの名前</param>
		/// <param name="text">ラベルの表示文字列</param>
		/// <param name="x">ラベルのX座標</param>
		/// <param name="y">ラベルのY座標</param>
		/// <param name="color">ラベルの文字列色</param>
		public Label(string name, string text, int x, int y, Color color) :
			this(name, text, new Point(x, y), color)
		{
			
		}

		/// <summary>
		/// ラベルのコンストラクタ
		/// </summary>
		/// <param name="name">ラベルの名前</param>
		/// <param name="text">ラベルの表示文字列</param>
		/// <param name="pos">ラベルの座標</param>
		/// <param name="color">ラベルの文字列色</param>
		public Label(string name, string text, Point pos, Color color)
		{
			this.name = name;
			this.text = text;
			this.color = color;
			// The label's size is set from the initial text.
			Size size = FontDraw.GetSize(text);
			dstRect = new Rectangle[] { new Rectangle(pos.X, pos.Y, size.Width, size.Height) };
			Initialize();
		}
		
		#endregion
		
		#region メソッド

		/// <summary>
		/// 文字列の描画
		/// </summary>
		/// <param name="batch">スプライトバッチ</param>
		/// <param name="parent">親パネルやビューの座標</param>
		/// <param name="offset">親パネルやビューのオフセット座標</param>
		public override void Draw(SpriteBatch batch, Rectangle parent, Point offset)
		{
			// 文字列の表示位置
			Point p = new Point(X + offset.X, Y + offset.Y);
			
			// 文字列描画
			FontDraw.Draw(text, p, parent, color);
		}
		
		#endregion
	}
}
