/*
 * Single-line text box drawn as a frame of nine source and destination rectangles derived from
 * INNER and OUTER, with its text inset by the gap between those two regions. Draw splits the text
 * at the cursor and draws both parts, so the end of the first part marks the caret. When the caret
 * passes the right edge, the box scrolls sideways by advancing start.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
    public class TextBox : AbstractTextBox{
        private Point dst;
        //文字の余白
	private int TopMargin;
	private int LeftMargin;
	
	internal static Rectangle OUTER;
	internal static Rectangle INNER;
		
	public TextBox(string name,
        	       string text,
        	       Rectangle rect,
        	       Color editColor,
        	       Color foreColor,
        	       Color backColor)
        {
		this.texture = ViewManager.DEFAULT_TEXTURE;
            	this.name = name;
            	this.text = text;
            	this.editColor = editColor;
            	this.foreColor = foreColor;
            	this.srcRect = new Rectangle[9];
            	this.dstRect = new Rectangle[9];
            	Utility.SetRectangle(INNER, OUTER, rect, srcRect, dstRect, ref dst);
            	//入力した文字の座標を設定
        	TopMargin  = INNER.Y - OUTER.Y;
        	// Both margins are INNER's offset inside OUTER; the text area is also narrowed by
        	// twice each margin.
        	LeftMargin = INNER.X - OUTER.X;

        	// 背景色を塗りつぶしたテクスチャを生成
        	this.texBack = SpriteGenerator.CreateFillSquare(1024, 1024, backColor);
        	Resized += new ResizeEventHandler(resized);
        	Initialize();
        }
        public override void Draw(SpriteBatch batch,
        			  Rectangle parent,
        			  Point offset)
	{
		//枠の描画
	    	base.Draw(batch, parent, offset);
	    	Point dst = new Point(X + (parent.X + LeftMargin),
	    			      Y + (parent.Y + TopMargin));
	    	Rectangle absRect    = rectangle;
	    	absRect.X += parent.X+LeftMargin;
	    	absRect.Y += parent.Y+TopMargin;
	    	absRect.Width  -= LeftMargin * 2; //文字はみ出し防止
	    	absRect.Height -= TopMargin * 2;
	    	// Text before start is scrolled out of view, and the prefix ends at the cursor, so its
	    	// end point is where the caret is drawn.
	    	string prefix = text.Substring(start, cursor - start);
            	string postfix = text.Substring(cursor);
            	dst = FontDraw.Draw(prefix, dst, absRect, foreColor);
            	// The end point of the postfix is not kept, so dst stays at the cursor for
            	// DrawText and for the overflow test below.
            	FontDraw.Draw(postfix, dst, absRect, foreColor);
            	if (IsActive) {
            	    Form.Manager.DrawText(dst, foreColor, editColor, texBack);
            	}
		// When the caret passes the right edge, start skips enough characters to cover the
		// overflow, which shows on the next frame: an overflow of 10 with 8-pixel characters
		// advances start by 2.
		if (dst.X > absRect.Right) {
                    int diff = dst.X - absRect.Right;
                    for (int i = start; i < text.Length; i++) {
                        if (diff < 0) {
                            break;
                        }

                        diff -= FontDraw.GetSize(text[i]).Width;
                        //先頭文字列を一つずらしながらテキストの表示範囲を満たすように出力文字列を
                        //決定する
                        start++;
                    }
                }

	}
		
	protected void resized(object sender, ResizeEventArgs e){
		// Recomputes all nine rectangles from the current size.
		Utility.SetRectangle(INNER, OUTER, Rectangle, srcRect, dstRect, ref dst);
	}
    }
}
