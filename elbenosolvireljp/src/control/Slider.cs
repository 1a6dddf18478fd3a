/*
 * A nine-slice slider on the default texture whose slice arrays and drag state come from
 * AbstractSlider. The constructor splits the static release and pressed regions over rect.
 * Initialize records the starting height as limitHeight and a zero-size range at the position,
 * once only. Update shows the pressed slices while dragging. Each resize recomputes the release
 * slices and sets range.Height to limitHeight minus the current height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// スライダーの実装クラス
	/// </summary>
	public class Slider : AbstractSlider {
		#region プライベートフィールド
		internal static Rectangle OUTER_RELEASE;
		internal static Rectangle OUTER_PRESSED;

		internal static Rectangle INNER_RELEASE;
		internal static Rectangle INNER_PRESSED;

		private bool initialized;
		#endregion

		#region コンストラクタ
		public Slider( string name, Rectangle rect ) {
			this.name = name;
			this.texture = ViewManager.DEFAULT_TEXTURE;
			this.dstRect = new Rectangle[9];
			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, rect, releaseRect, dstRect, ref dst );
			Utility.SetRectangle( INNER_PRESSED, OUTER_PRESSED, rect, pressedRect, dstRect, ref dst );

			this.srcRect = releaseRect;
			minimum.Height = OUTER_PRESSED.Width;
			Initialize();
		}
		#endregion

		#region Control メソッド

		public override void Initialize() {
			base.Initialize();

			if( !initialized ) {
				initialized = true;

				limitHeight = this.Height;
				range = new Rectangle( X, Y, 0, 0 );

				this.Resized += new ResizeEventHandler( Resize );
			}
		}

		public override void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target ) {
			base.Update( gameTime, state, offset, target );

			if( draging ) {
				srcRect = pressedRect;
			}

			else {
				srcRect = releaseRect;
			}
		}

		#endregion

		#region スライダー固有のメソッド

		protected void Resize( object sender, ResizeEventArgs e ) {
			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, rectangle, releaseRect, dstRect, ref dst );
			// A limitHeight of 200 and a height of 50 give a range.Height of 150.
			range.Height = limitHeight - rectangle.Height;
		}
		#endregion
	}

}
