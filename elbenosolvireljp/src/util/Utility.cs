/*
 * Splits a texture region into nine slices for stretched drawing. SetRectangle writes the corner,
 * edge and centre source rectangles into srcRect and lays matching destination rectangles over
 * rect into dstRect. The corners keep their size while the middle column and row stretch to dst.
 * Both arrays need at least nine elements.
 */
using Microsoft.Xna.Framework;

namespace elbeno.solvirel.jp.util {
	/// <summary>
	/// 矩形の分割計算を行うためのクラス
	/// </summary>
	public static class Utility {
		public static void SetRectangle( Rectangle inner, Rectangle outer, Rectangle rect,
				Rectangle[] srcRect, Rectangle[] dstRect, ref Point dst ) {
			// A rect width of 100, an outer width of 30 and an inner width of 10 starting 10
			// pixels in give a dst.X of 80, so 10 + 80 + 10 fill rect.
			dst.X = rect.Width - (outer.Width - inner.Width);
			dst.Y = rect.Height - (outer.Height - inner.Height);

			int left = outer.X;
			int center = inner.X;
			int right = inner.X + inner.Width;
			int top = outer.Y;
			int middle = inner.Y;
			int below = inner.Y + inner.Height;

			int xSize0 = inner.X - outer.X;
			int xSize1 = inner.Width;
			int xSize2 = outer.Width - (inner.Width + inner.X - outer.X);
			int ySize0 = inner.Y - outer.Y;
			int ySize1 = inner.Height;
			int ySize2 = outer.Height - (inner.Height + inner.Y - outer.Y);

			// 転送元の矩形
			srcRect[0] = new Rectangle( left, top, xSize0, ySize0 );
			srcRect[1] = new Rectangle( center, top, xSize1, ySize0 );
			srcRect[2] = new Rectangle( right, top, xSize2, ySize0 );
			srcRect[3] = new Rectangle( left, middle, xSize0, ySize1 );
			srcRect[4] = new Rectangle( center, middle, xSize1, ySize1 );
			srcRect[5] = new Rectangle( right, middle, xSize2, ySize1 );
			srcRect[6] = new Rectangle( left, below, xSize0, ySize2 );
			srcRect[7] = new Rectangle( center, below, xSize1, ySize2 );
			srcRect[8] = new Rectangle( right, below, xSize2, ySize2 );

			// 転送先の矩形
			dstRect[0] = new Rectangle( rect.X, rect.Y, xSize0, ySize0 );
			// Each piece starts at the previous piece's Right or Bottom, so the nine pieces abut
			// without gaps.
			dstRect[1] = new Rectangle( dstRect[0].Right, rect.Y, dst.X, ySize0 );
			dstRect[2] = new Rectangle( dstRect[1].Right, rect.Y, xSize2, ySize0 );
			dstRect[3] = new Rectangle( rect.X, dstRect[0].Bottom, xSize0, dst.Y );
			dstRect[4] = new Rectangle( dstRect[3].Right, dstRect[1].Bottom, dst.X, dst.Y );
			dstRect[5] = new Rectangle( dstRect[4].Right, dstRect[2].Bottom, xSize2, dst.Y );
			dstRect[6] = new Rectangle( rect.X, dstRect[3].Bottom, xSize0, ySize2 );
			dstRect[7] = new Rectangle( dstRect[6].Right, dstRect[4].Bottom, dst.X, ySize2 );
			dstRect[8] = new Rectangle( dstRect[7].Right, dstRect[5].Bottom, xSize2, ySize2 );
		}
	}
}
