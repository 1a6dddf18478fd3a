/*
 * A draggable button for an item that draws one region of ItemManager.Texture at its own size.
 * Pressing raises the item to the top of its container and records the cursor, and dragging keeps
 * that point current. While the cursor is outside the item, Draw paints a translucent copy there.
 * On drop, the visible top-level form controls under the cursor are searched down to their deepest
 * visible child, which receives the item if it is enabled and an IDropItem. Alpha changes, given
 * as a percentage, set the alpha of ForeColor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.control;
using elbeno.solvirel.jp.item;
using elbeno.solvirel.jp.view;
using elbeno.solvirel.jp.util;

namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// アイテムを表現するボタンです。
	/// </summary>
	public class ItemButton : AbstractDragButton, IDragItem {
		/// <summary>
		/// With id 7 the control name becomes "ITEM_7".
		/// </summary>
		private const string PREFIX_NAME = "ITEM_{0}";

		private readonly ulong id;
		protected Color foreColor;
		protected Vector2 dragPos;
		protected Color dragColor = new Color( 255, 255, 255, 150 );
		/// <summary>
		/// Button_MouseDown calls TopChange on this, so it has to be set before the item is first
		/// pressed.
		/// </summary>
		protected IDropItem contaner;

		/// <summary>
		/// アイテムに付与されたID
		/// </summary>
		public ulong ID {
			get { return id; }
		}

		/// <summary>
		/// 描画文字色
		/// </summary>
		public Color ForeColor {
			get { return foreColor; }
			set { foreColor = value; }
		}

		public IDropItem Contaner {
			get { return contaner; }
			set { contaner = value; }
		}

		public ItemButton( ulong id, string text, Rectangle rect ) {
			this.id = id;
			this.text = text;
			this.texture = ItemManager.Texture;
			this.name = string.Format( PREFIX_NAME, id );

			this.srcRect = new Rectangle[] { rect };
			this.dstRect = new Rectangle[1] { new Rectangle(0, 0, rect.Width, rect.Height) };
			// The pressed and released states share the one region, so pressing does not change
			// the look.
			this.pressed = this.srcRect;
			this.release = this.srcRect;

			this.MouseDrag += new MouseEventHandler( mouseDrag );
			this.AlphaChanged += new AlphaChangedEventHandler( alphaChanged );
			Initialize();
		}

		#region アイテムボタン固有のメソッド
		/// <summary>
		/// アイテムの描画
		/// </summary>
		/// <param name="batch"></param>
		/// <param name="parent"></param>
		/// <param name="offset"></param>
		public override void Draw( SpriteBatch batch, Rectangle parent, Point offset ) {
			base.Draw( batch, parent, offset );

			if( draging ) {
				int x = this.X + offset.X;
				int y = this.Y + offset.Y;
				// The item is drawn once in its place; outside its own bounds a translucent copy
				// also follows the mouse centred on it.
				if( !( ( x < dragPos.X && dragPos.X < x + this.Width ) &&
					( y < dragPos.Y && dragPos.Y < y + this.Height ) ) ) {
					// Integer halves centre the copy on the cursor: a cursor at (200, 120) and a
					// 32x32 item draw at (184, 104).
					Vector2 pos = new Vector2( dragPos.X - this.Width / 2, dragPos.Y - this.Height / 2 );
					batch.Draw( texture, pos, srcRect[0], dragColor );
				}
			}
		}
		#endregion

		protected override void Button_MouseDown( object sender, MouseEventArgs e ) {
			Contaner.TopChange( this );	// 持ち運び中のアイテムを一番上のレイヤーまで上にあげる
			dragPos.X = e.X;
			dragPos.Y = e.Y;

			base.Button_MouseDown( sender, e );
		}

		protected void mouseDrag( object sender, MouseEventArgs e ) {
			dragPos.X = e.X;
			dragPos.Y = e.Y;
		}

		protected override void mouseDrop( object sender, MouseEventArgs e ) {
			base.mouseDrop( sender, e );
			Rectangle mouse = new Rectangle( e.X, e.Y, 1, 1 );
			Control target = null;

			// ドロップ対象を絞り込む
			foreach( Control control in form.Controls ) {
				if( control.Visible && mouse.Intersects( control.Rectangle ) ) {
					// The loop does not stop at the first hit, so the last intersecting control in
					// form.Controls decides the target.
					target = SerchDropTarget( control, ViewManager.ViewArea, mouse );
				}
			}

			// 発見したドロップ対象によって分岐する
			if( target != null && target.Enable && target is IDropItem ) {
				// If the deepest hit is disabled or is not an IDropItem, nothing receives the
				// item; its ancestors are not tried.
				IDropItem drop = target as IDropItem;
				drop.Drop( this, new Vector2( e.X, e.Y ) );
			}
		}

		#region プライベートメソッド

		/// <summary>
		/// Walks down visible children under the mouse, clipping each area to its parent's inner
		/// margin area; the deepest hit is returned. parent is the area target is placed in.
		/// </summary>
		protected Control SerchDropTarget( Control target, Rectangle parent, Rectangle mouse ) {
			Control atMouse = target;
			if( atMouse.Controls == null ) {
				return atMouse;
			}

			// parent becomes the inner area of target in absolute terms: parent.X 10, target.X 20
			// and Margin.Left 4 give 34.
			parent.X = parent.X + ( target.X + target.Margin.Left );
			parent.Y = parent.Y + ( target.Y + target.Margin.Top );
			parent.Width = target.Width - target.Margin.Width;
			parent.Height = target.Height - target.Margin.Height;
			Rectangle area;

			foreach( Control control in target.Controls.Values ) {
				if( control.Visible ) {
					area = new Rectangle( control.X + parent.X, control.Y + parent.Y, control.Width, control.Height );

					// This clips the child to the inner area: Top 30, Height 20 and parent.Top 34
					// give Y 34 and Height 16.
					if( area.Top < parent.Top ) {
						area.Height = area.Height + (area.Top - parent.Top);
						area.Y = parent.Top;
					}

					if( area.Left < parent.Left ) {
						area.Width = area.Width + (area.Left - parent.Left);
						area.X = parent.Left;
					}

					if( area.Right > parent.Right ) {
						area.Width = area.Width + (parent.Right - area.Right);
					}

					if( area.Bottom > parent.Bottom ) {
						area.Height = area.Height + (parent.Bottom - area.Bottom);
					}

					// A later visible sibling under the cursor replaces an earlier one, and with
					// no hit, target itself is returned.
					if( area.Intersects( mouse ) ) {
						atMouse = SerchDropTarget( control, parent, mouse );
					}
				}
			}

			return atMouse;
		}
		#endregion

		#region イベントハンドラ
		private void alphaChanged( object sender, AlphaChangedEventArgs e ) {
			byte alpha;


			if( e.Alpha > 100 ) {
				alpha = 255;
			} else if( e.Alpha < 0 ) {
				alpha = 0;
			} else {
				// This maps 0–100 to 0–255: 50 becomes 12750 / 100 = 127.
				alpha = (byte)(e.Alpha * 255 / 100);
			}

			foreColor = new Color( foreColor.R, foreColor.G, foreColor.B, alpha );
		}
		#endregion
	}
}
