using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Color = System.Drawing.Color;

namespace elbeno.solvirel.jp.util
{
	/// <summary>
	/// スプライトの自動生成をおこなうクラス
	/// </summary>
	public static class SpriteGenerator
	{
		#region フィールド

		/// <summary>
		/// Set once by Initialize and used as the device for every Texture2D built in
		/// BmpToTexture2D.
		/// </summary>
		static GraphicsDevice grahicsDevice;
		/// <summary>
		/// A window Graphics used only to measure text, so text size is known before any bitmap
		/// exists.
		/// </summary>
		static Graphics grahics;
		/// <summary>
		/// Guards every entry point. Any create call made before Initialize throws
		/// InvalidOperationException.
		/// </summary>
		static bool initialized = false;
		/// <summary>
		/// Default font for the overloads that take no family name. It is static and never
		/// disposed.
		/// </summary>
		static readonly Font DEFAULT_FONT = new Font("MS UI Gothic", 9.5f);
		
		#endregion
		
		#region メソッド

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="device">GraphicsDevice</param>
		/// <param name="hwnd">メインで使われているWindowのハンドル</param>
		/// <remarks>画像の変換に使用するGraphicsDeviceをここで指定する</remarks>
		public static void Initialize(GraphicsDevice device, IntPtr hwnd)
		{
			// 初期化を１回のみにする
			if (initialized)
			{
				// A second call keeps the first device and window. It cannot switch to a new
				// GraphicsDevice.
				return;
			}
			
			// GraphicsDeviceの取得
			grahicsDevice = device;
			
			// Graphicsの取得
			// Off Windows the handle is an SDL window, not a drawable, so the screen is used.
			grahics = System.Drawing.Graphics.FromHwnd(OperatingSystem.IsWindows() ? hwnd : IntPtr.Zero);
			
			// Set last, so a throw from FromHwnd leaves the class uninitialized and Initialize can
			// be retried.
			initialized = true;
		}
		
		#region 文字生成系メソッド

		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="argb">フォントの色(ARGB)</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(char text, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			// A single char goes through the string path, so a carriage return char returns null
			// as well.
			return CreateFont(text.ToString(), DEFAULT_FONT, color);
		}
		
		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="argb">フォントの色(ARGB)</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(string text, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			return CreateFont(text, DEFAULT_FONT, color);
		}

		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="alpha">フォントの色(アルファ値)</param>
		/// <param name="red">フォントの色(赤)</param>
		/// <param name="green">フォントの色(緑)</param>
		/// <param name="blue">フォントの色(青)</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(string text,
		                                    int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			return CreateFont(text, DEFAULT_FONT, color);
		}

		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="argb">フォントの色(ARGB)</param>
		/// <param name="familyName">フォント名</param>
		/// <param name="emSize">フォントのサイズ(em)</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(string text, string familyName,
		                                    int emSize, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			// The font is disposed when the call returns. This is fine because the texture has
			// already been copied out of the bitmap by then.
			using (Font font = new Font(familyName, emSize))
			{
				return CreateFont(text, font, color);
			}
		}

		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="familyName">フォント名</param>
		/// <param name="emSize">フォントのサイズ(em)</param>
		/// <param name="alpha">フォントの色(アルファ値)</param>
		/// <param name="red">フォントの色(赤)</param>
		/// <param name="green">フォントの色(緑)</param>
		/// <param name="blue">フォントの色(青)</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(string text, string familyName,
		                                    int emSize,
		                                    int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			using (Font font = new Font(familyName, emSize))
			{
				return CreateFont(text, font, color);
			}
		}
		
		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="familyName">フォント名</param>
		/// <param name="emSize">フォントのサイズ(em)</param>
		/// <param name="color">フォントの色</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFont(string text, string familyName,
		                                    int emSize, Microsoft.Xna.Framework.Color color)
		{
			// This overload has no initialized check of its own. The private CreateFont it calls
			// throws instead.
			using(Font font = new Font(familyName, emSize))
			{
				Color c = ConvertColor(color);
				return CreateFont(text, font, c);
			}
		}

		/// <summary>
		/// 文字画像を作成する
		/// </summary>
		/// <param name="text">生成する文字</param>
		/// <param name="font">生成するテキストに適用する Font</param>
		/// <param name="color">生成するテキストに適用する Color</param>
		/// <returns>生成した画像</returns>
		private static Texture2D CreateFont(string text, Font font, Color color)
		{
			// All public overloads end here, so this check is the one that finally matters.
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			// 改行のみの場合は処理を飛ばす
			if (text == "\r" || text.Length == 0)
			{
				// A lone carriage return, or no text at all, yields null rather than a texture.
				// Callers must allow for null.
				return null;
			}
			
			// テキストのサイズの取得
			System.Drawing.Size size = GetTextSize(text, font);
			
			// 生成用ビットマップの生成
			using (Bitmap dst = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
			// Measuring and drawing use the same flags (NoPrefix, NoPadding), so the measured size
			// matches the drawn text. NoPrefix also keeps '&' from being read as an underline
			// marker.
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				// Text is drawn at the top left with no padding, so the bitmap fits the text
				// closely.
				Point offset = new Point(0, 0);
				TextRenderer.DrawText(g, text, font, offset, color,
				                      TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
				return BmpToTexture2D(dst);
			}
		}

		#endregion
		
		#region 円生成系メソッド
		
		/// <summary>
		/// 円（線画）を生成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="alpha">線の色（アルファ値）</param>
		/// <param name="red">線の色（赤）</param>
		/// <param name="green">線の色（緑）</param>
		/// <param name="blue">線の色（青）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateEllipse(int width, int height,
		                                       int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			return CreateEllipse(width, height, color);
		}
		
		/// <summary>
		/// 円（線画）を生成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="argb">線の色（ARGB）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateEllipse(int width, int height, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			return CreateEllipse(width, height, color);
		}
		
		/// <summary>
		/// 円（線画）を生成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="color">線の色</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateEllipse(int width, int height, Microsoft.Xna.Framework.Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color c = ConvertColor(color);
			return CreateEllipse(width, height, c);
		}
		
		/// <summary>
		/// 円（線画）を作成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="color">線画の色</param>
		private static Texture2D CreateEllipse(int width, int height, Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Pen pen = new Pen(color))
			{
				return CreateEllipse(pen, width, height);
			}
		}
		
		/// <summary>
		/// 線画の円を作成する
		/// </summary>
		/// <param name="pen">線画に使用するペン</param>
		/// <param name="width">作成する円の横の大きさ</param>
		/// <param name="height">作成する円の縦の大きさ</param>
		/// <returns>作成した線画の円</returns>
		/// <remarks>生成物は width+1, height+1 のサイズになる</remarks>
		private static Texture2D CreateEllipse(Pen pen, int width, int height)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			// DrawEllipse strokes the edge at x = width and y = height, so the bitmap needs one
			// extra pixel each way. For example, width 10 gives an 11-pixel bitmap.
			using (Bitmap dst = new Bitmap(width + 1, height + 1, PixelFormat.Format32bppArgb))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				g.DrawEllipse(pen, 0, 0, width, height);
				return BmpToTexture2D(dst);
			}
		}
		
		/// <summary>
		/// 円を生成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="alpha">円の内部の色（アルファ値）</param>
		/// <param name="red">円の内部の色（赤）</param>
		/// <param name="green">円の内部の色（緑）</param>
		/// <param name="blue">円の内部の色（青）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillEllipse(int width, int height,
		                                           int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			return CreateFillEllipse(width, height, color);
		}
		
		/// <summary>
		/// 円を生成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="argb">円の内部の色（ARGB）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillEllipse(int width, int height, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			return CreateFillEllipse(width, height, color);
		}
		
		/// <summary>
		/// 円を作成する
		/// </summary>
		/// <param name="width">円の横の大きさ</param>
		/// <param name="height">円の縦の大きさ</param>
		/// <param name="color">円の内部の色</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillEllipse(int width, int height, Microsoft.Xna.Framework.Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color c = ConvertColor(color);
			return CreateFillEllipse(width, height, c);
		}

		/// <summary>
		/// 円を作成する
		/// </summary>
		/// <param name="width">作成する円の横の大きさ</param>
		/// <param name="height">作成する円の縦の大きさ</param>
		/// <param name="color">円の内部の色</param>
		private static Texture2D CreateFillEllipse(int width, int height, Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Brush brush = new SolidBrush(color))
			{
				return CreateFillEllipse(brush, width, height);
			}
		}
		
		/// <summary>
		/// 円を作成する
		/// </summary>
		/// <param name="brush">円の内部を塗りつぶすブラシ</param>
		/// <param name="width">作成する円の横の大きさ</param>
		/// <param name="height">作成する円の縦の大きさ</param>
		/// <returns>作成した円</returns>
		/// <remarks>生成物は width+1, height+1 のサイズになる</remarks>
		private static Texture2D CreateFillEllipse(Brush brush, int width, int height)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Bitmap dst = new Bitmap(width + 1, height + 1, PixelFormat.Format32bppArgb))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				// The fill covers only width x height. The extra row and column stay transparent,
				// so the size matches the outline version.
				g.FillEllipse(brush, 0, 0, width, height);
				return BmpToTexture2D(dst);
			}
		}
		
		#endregion
		
		#region 長方形生成系メソッド
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="alpha">線の色（アルファ値）</param>
		/// <param name="red">線の色（赤）</param>
		/// <param name="green">線の色（緑）</param>
		/// <param name="blue">線の色（青）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateSquare(int width, int height, int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			using (Pen pen = new Pen(color))
			{
				return CreateSquare(pen, width, height);
			}
		}
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="argb">線の色（ARGB）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateSquare(int width, int height, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			using (Pen pen = new Pen(color))
			{
				return CreateSquare(pen, width, height);
			}
		}
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="color">線の色</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateSquare(int width, int height, Microsoft.Xna.Framework.Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color c = ConvertColor(color);
			return CreateSquare(width, height, c);
		}
		
		/// <summary>
		/// 長方形を作成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="color">長方形の枠の色</param>
		private static Texture2D CreateSquare(int width, int height, Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Pen pen = new Pen(color))
			{
				return CreateSquare(pen, width, height);
			}
		}
		
		/// <summary>
		/// 長方形を作成する
		/// </summary>
		/// <param name="pen">枠を描くペン</param>
		/// <param name="width">作成する長方形の横の大きさ</param>
		/// <param name="height">作成する長方形の縦の大きさ</param>
		/// <returns>作成した長方形</returns>
		/// <remarks>生成物は width+1, height+1 のサイズになる</remarks>
		public static Texture2D CreateSquare(Pen pen, int width, int height)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			// As with the ellipse, the right and bottom edges sit at width and height, which is
			// why the bitmap is one pixel larger.
			using (Bitmap dst = new Bitmap(width + 1, height + 1, PixelFormat.Format32bppArgb))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				g.DrawRectangle(pen, 0, 0, width, height);
				return BmpToTexture2D(dst);
			}
		}
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="alpha">長方形の内部の色（アルファ値）</param>
		/// <param name="red">長方形の内部の色（赤）</param>
		/// <param name="green">長方形の内部の色（緑）</param>
		/// <param name="blue">長方形の内部の色（青）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillSquare(int width, int height,
		                                          int alpha, int red, int green, int blue)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(alpha, red, green, blue);
			return CreateFillSquare(width, height, color);
		}
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="argb">長方形の内部の色（ARGB）</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillSquare(int width, int height, int argb)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color color = Color.FromArgb(argb);
			return CreateFillSquare(width, height, color);
		}
		
		/// <summary>
		/// 長方形を生成する
		/// </summary>
		/// <param name="width">長方形の横の大きさ</param>
		/// <param name="height">長方形の縦の大きさ</param>
		/// <param name="color">長方形の内部の色</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateFillSquare(int width, int height, Microsoft.Xna.Framework.Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			Color c = ConvertColor(color);
			return CreateFillSquare(width, height, c);
		}

		/// <summary>
		/// 長方形を作成する
		/// </summary>
		/// <param name="width">作成する長方形の横の大きさ</param>
		/// <param name="height">作成する長方形の縦の大きさ</param>
		/// <param name="color">長方形の内部の色</param>
		private static Texture2D CreateFillSquare(int width, int height, Color color)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Brush brush = new SolidBrush(color))
			{
				return CreateFillSquare(brush, width, height);
			}
		}
		
		/// <summary>
		/// 長方形を作成する
		/// </summary>
		/// <param name="brush">長方形の内部を塗りつぶすブラシ</param>
		/// <param name="width">作成する長方形の横の大きさ</param>
		/// <param name="height">作成する長方形の縦の大きさ</param>
		/// <returns>作成した長方形</returns>
		/// <remarks>生成物は width+1, height+1 のサイズになる</remarks>
		private static Texture2D CreateFillSquare(Brush brush, int width, int height)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			using (Bitmap dst = new Bitmap(width + 1, height + 1, PixelFormat.Format32bppArgb))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				// FillRectangle fills width x height from the origin, leaving the last row and
				// column transparent.
				g.FillRectangle(brush, 0, 0, width, height);
				return BmpToTexture2D(dst);
			}
		}
		
		#endregion
		
		#region 線生成系メソッド
		
		/// <summary>
		/// 線を生成する
		/// </summary>
		/// <param name="length">線の長さ</param>
		/// <param name="width">線の太さ</param>
		/// <param name="color">線の色</param>
		/// <param name="dotStyle">点線かどうか</param>
		/// <returns>生成した画像</returns>
		public static Texture2D CreateLine(int length, int width, Microsoft.Xna.Framework.Color color, bool dotStyle)
		{
			// CreateLine has no initialized check in its call chain. Calling it before Initialize
			// fails inside BmpToTexture2D.
			Color c = ConvertColor(color);
			using(Brush brush = new SolidBrush(c))
			{
				if (dotStyle)
				{
					return CreateDotLine(brush, length, width);
				}
				return CreateSolidLine(brush, length, width);
			}
		}

		/// <summary>
		/// 実線を作成する
		/// </summary>
		/// <param name="brush">線の色を設定するブラシ</param>
		/// <param name="length">線の長さ</param>
		/// <param name="width">線の太さ</param>
		private static Texture2D CreateSolidLine(Brush brush, int length, int width)
		{
			using(Pen pen = new Pen(brush, width))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				return CreateLine(pen, length, width);
			}
		}
		
		/// <summary>
		/// 点線を作成する
		/// </summary>
		/// <param name="brush">線の色を設定するブラシ</param>
		/// <param name="length">線の長さ</param>
		/// <param name="width">線の太さ</param>
		private static Texture2D CreateDotLine(Brush brush, int length, int width)
		{
			using(Pen pen = new Pen(brush, width))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				return CreateLine(pen, length, width);
			}
		}
		
		/// <summary>
		/// 線を作成する
		/// </summary>
		/// <param name="pen">線の設定に使用するペン</param>
		/// <param name="length">線の長さ</param>
		/// <param name="width">線の太さ</param>
		/// <remarks>生成物は length+1, width+1 のサイズになる</remarks>
		private static Texture2D CreateLine(Pen pen, int length, int width)
		{
			// ビットマップの作成
			using (Bitmap dst = new Bitmap(length + 1, width + 1, PixelFormat.Format32bppArgb))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dst))
			{
				// The pen's thickness is centred on the line, so the line runs half the width down
				// and the whole thickness falls inside the bitmap from the top row.
				g.DrawLine(pen, 0, width / 2f, length, width / 2f);
				return BmpToTexture2D(dst);
			}
		}
		
		#endregion

		
		/// <summary>
		/// ビットマップをTexture2Dに変換する
		/// </summary>
		/// <param name="bmp">変換するビットマップ</param>
		private static Texture2D BmpToTexture2D(Bitmap bmp)
		{
			if (!initialized)
			{
				throw new InvalidOperationException("初期化されていません。");
			}
			
			int width = bmp.Width;
			int height = bmp.Height;
			
			// 保存先の情報を用意する
			Rectangle rect = new Rectangle(0, 0, width, height);
			
			// 変換先の作成
			Texture2D texture = new Texture2D(grahicsDevice, width, height, false, SurfaceFormat.Color);
			
			// メモリアクセス用にビットマップをロックする
			BitmapData data = bmp.LockBits(rect, ImageLockMode.ReadOnly, bmp.PixelFormat);
			
			// ビットマップデータへのポインタ
			IntPtr scan0 = data.Scan0;
			
			// ビットマップのストライド
			int stride = data.Stride;
			
			// ビットマップのサイズを計算する
			int length = stride * height;
			
			// コピー先
			byte[] bmpData = new byte[length];
			
			// bmpDataにビットマップをコピーする
			Marshal.Copy(scan0, bmpData, 0, length);
			
			// GDI+ keeps BGRA in memory; SurfaceFormat.Color is RGBA.
			for (int i = 0; i < length; i += 4)
			{
				byte b = bmpData[i];
				bmpData[i] = bmpData[i + 2];
				bmpData[i + 2] = b;
			}
			
			// ビットマップのロックを解除する
			bmp.UnlockBits(data);
			
			// 情報をコピーする
			texture.SetData<byte>(bmpData);
			
			// The source bitmap is disposed by the caller.
			return texture;
		}

		/// <summary>
		/// XNAのカラー情報をDrawningColorに変換する
		/// </summary>
		/// <param name="color">変換するカラー情報</param>
		/// <returns>変換したカラー情報</returns>
		private static Color ConvertColor(Microsoft.Xna.Framework.Color color)
		{
			// Copies each channel directly. XNA's Color and System.Drawing's Color are different
			// types, so they cannot be assigned to each other.
			return Color.FromArgb(color.A, color.R, color.G, color.B);
		}
		
		#endregion
		
		#region ユーティリティメソッド

		/// <summary>
		/// テキストのサイズを取得する
		/// </summary>
		/// <param name="text">サイズを取得するテキスト</param>
		/// <param name="font">サイズを取得するテキストのフォント</param>
		private static System.Drawing.Size GetTextSize(string text, Font font)
		{
			// A proposed size of 0 x 0 means no wrapping limit, so the result is the text's
			// natural single-block size.
			return TextRenderer.MeasureText(grahics, text, font, new Size(0, 0),
			                                TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
		}
		
		#endregion
	}
}
