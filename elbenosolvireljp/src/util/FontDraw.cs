using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using elbeno.solvirel.jp.control;

namespace elbeno.solvirel.jp.util
{
	/// <summary>
	/// 文字列の描画をおこなうクラス
	/// </summary>
	/// <remarks>文字ごとの画像を SpriteGenerator で白色で一度だけ生成し、描画時に色を付ける</remarks>
	public static class FontDraw
	{
		#region フィールド

		/// <summary>
		/// 描画に使うスプライトバッチ(Begin と End は呼び出し側でおこなう)
		/// </summary>
		static SpriteBatch spriteBatch;

		/// <summary>
		/// 生成済みの文字画像
		/// </summary>
		static Dictionary<char, Texture2D> glyphs = new Dictionary<char, Texture2D>();

		#endregion

		#region メソッド

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="batch">描画に使うスプライトバッチ</param>
		/// <remarks>文字画像はまだ生成しない</remarks>
		public static void Initialize(SpriteBatch batch)
		{
			spriteBatch = batch;
		}

		/// <summary>
		/// 文字列のサイズを取得する
		/// </summary>
		/// <param name="text">サイズを取得する文字列</param>
		/// <returns>文字幅の合計と一番高い文字の高さ</returns>
		public static Size GetSize(string text)
		{
			Size size = new Size(0, 0);
			foreach (char c in text)
			{
				Size s = GetSize(c);
				size.Width += s.Width;
				size.Height = System.Math.Max(size.Height, s.Height);
			}
			return size;
		}

		/// <summary>
		/// 文字のサイズを取得する
		/// </summary>
		/// <param name="c">サイズを取得する文字</param>
		public static Size GetSize(char c)
		{
			Texture2D glyph = GetGlyph(c);
			if (glyph == null)
			{
				return new Size(0, 0);
			}
			return new Size(glyph.Width, glyph.Height);
		}

		/// <summary>
		/// 文字列を描画する
		/// </summary>
		/// <param name="text">描画する文字列</param>
		/// <param name="pos">描画位置</param>
		/// <param name="color">文字色</param>
		/// <returns>次の文字の描画位置</returns>
		public static Vector2 Draw(string text, Vector2 pos, Color color)
		{
			foreach (char c in text)
			{
				Texture2D glyph = GetGlyph(c);
				if (glyph == null)
				{
					continue;
				}
				spriteBatch.Draw(glyph, pos, color);
				pos.X += glyph.Width;
			}
			return pos;
		}

		/// <summary>
		/// 文字列を矩形の内側にだけ描画する
		/// </summary>
		/// <param name="text">描画する文字列</param>
		/// <param name="pos">描画位置</param>
		/// <param name="rect">描画を許す矩形</param>
		/// <param name="color">文字色</param>
		/// <returns>次の文字の描画位置(切り取りに関係しない)</returns>
		public static Point Draw(string text, Point pos, Rectangle rect, Color color)
		{
			foreach (char c in text)
			{
				Texture2D glyph = GetGlyph(c);
				if (glyph == null)
				{
					continue;
				}
				Rectangle dst = new Rectangle(pos.X, pos.Y, glyph.Width, glyph.Height);
				Rectangle visible = Rectangle.Intersect(dst, rect);
				if (visible.Width > 0 && visible.Height > 0)
				{
					// The source is cut by the same amount as the destination.
					Rectangle src = new Rectangle(visible.X - dst.X, visible.Y - dst.Y, visible.Width, visible.Height);
					spriteBatch.Draw(glyph, visible, src, color);
				}
				pos.X += glyph.Width;
			}
			return pos;
		}

		/// <summary>
		/// 文字画像を取得する(初回に白色で生成する)
		/// </summary>
		/// <remarks>改行のみの文字には画像がなく null を返す</remarks>
		private static Texture2D GetGlyph(char c)
		{
			Texture2D glyph;
			if (!glyphs.TryGetValue(c, out glyph))
			{
				glyph = SpriteGenerator.CreateFont(c, unchecked((int)0xFFFFFFFF));
				glyphs.Add(c, glyph);
			}
			return glyph;
		}

		#endregion
	}
}
