using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.util;
using elbeno.solvirel.jp.view;

namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// ボタンの実装クラス
	/// </summary>
	public class Button : AbstractButton {
		private const string LABEL_NAME = "LABEL00001";

		protected Label label;
		protected Color foreColor;

		#region プライベートフィールド

		internal static Rectangle OUTER_RELEASE;
		internal static Rectangle OUTER_PRESSED;
		internal static Rectangle INNER_RELEASE;
		internal static Rectangle INNER_PRESSED;

		protected Point dst;

		private bool initialized;

		#endregion

		#region コンストラクタ

		public Button( string name, string text, Rectangle rect, Color foreColor ) {
			this.texture = ViewManager.DEFAULT_TEXTURE;
			this.name = name;
			this.text = text;
			this.foreColor = foreColor;

			// The nine release and pressed pieces share dstRect, so the second call overwrites it
			// with the same destinations; only the source pieces differ.
			release = new Rectangle[9];
			pressed = new Rectangle[9];
			dstRect = new Rectangle[9];

			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, rect, release, dstRect, ref dst );
			Utility.SetRectangle( INNER_PRESSED, OUTER_PRESSED, rect, pressed, dstRect, ref dst );
			// Drawing starts from the released pieces; the base class swaps to pressed while held.
			this.srcRect = release;

			Initialize();
		}

		#endregion

		#region Control メソッド

		public override void Initialize() {
			base.Initialize();

			// Initialize can run again through base calls from subclasses, so the label and the
			// Resized handler are added only once.
			if( !initialized ) {
					initialized = true;

					var labelSize = FontDraw.GetSize( text );

					// Centres the label: with Width 100 and text width 40 the label starts at x
					// 30.
					int labelX = Width / 2 - labelSize.Width / 2;
					int labelY = Height / 2 - labelSize.Height / 2;

					controls = new Dictionary<string, Control>( 1 );
					controls.Add( LABEL_NAME, new Label( LABEL_NAME, text, new Point( labelX, labelY ), foreColor ) );


					this.Resized += new ResizeEventHandler(Button_Resized);
			}
		}

		/// <summary>
		/// Recomputes the nine pieces for the new size and re-centres the label so it keeps the
		/// middle of the button.
		/// </summary>
		private void Button_Resized(object sender, ResizeEventArgs e) {
			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, this.Rectangle, release, dstRect, ref dst );
			Utility.SetRectangle( INNER_PRESSED, OUTER_PRESSED, this.Rectangle, pressed, dstRect, ref dst );
			this.srcRect = release;

			var labelSize = FontDraw.GetSize( text );

			int labelX = Width / 2 - labelSize.Width / 2;
			int labelY = Height / 2 - labelSize.Height / 2;

			controls[LABEL_NAME].X = labelX;
			controls[LABEL_NAME].Y = labelY;
		}

		#endregion
	}

	/// <summary>
	///  ドラッグ操作を実現したボタンの基底クラス
	/// </summary>
	public abstract class AbstractDragButton : AbstractButton {
		public event MouseEventHandler MouseDrag;
		public event MouseEventHandler MouseDrop; //自分がドロップした時のイベントハンドラ

		protected MouseState prevState;
		protected bool draging;
		private bool initialized;

		#region コントロールのメソッド

		public override void Initialize() {
			base.Initialize();

			if( !initialized ) {
				initialized = true;
				this.MouseLeftDown += new MouseEventHandler( Button_MouseDown );
				this.MouseDrop += new MouseEventHandler(mouseDrop);
			}


		}

		public override void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target ) {
			base.Update( gameTime, state, offset, target );
			if( !enable ) 
				return;

			// A drag ends on the first update that sees the left button released, wherever the
			// mouse is.
			if(draging) {
				if( state.LeftButton == ButtonState.Released ) {
					MouseDrop( this, new MouseEventArgs(state.X, state.Y) );
					prevState = state;
				}

				else {
					// MouseDrag fires only when the mouse state changed, not every frame.
					if( prevState != state ) {
						prevState = state;
						if( MouseDrag != null ) {
							MouseDrag( this, new MouseEventArgs( state.X, state.Y ) );
						}
					}
				}
			}
		}

		public override void ActiveChange() {
			base.ActiveChange();
			// Losing or gaining active state cancels any drag in progress.
			this.draging = false;
		}


		#endregion

		#region コントロールのイベント

		/// <summary>
		/// Dragging starts only when this button is active at the moment of the press.
		/// </summary>
		protected override void Button_MouseDown( object sender, MouseEventArgs e ) {
			if( IsActive ) {
				base.Button_MouseDown( sender, e );
				draging = true;
			}
		}

		/// <summary>
		/// Empty on purpose, so leaving the button area keeps the drag and pressed state alive.
		/// </summary>
		protected override void Button_MouseLeave( object sender, MouseEventArgs e ) { }
		
		/// <summary>
		/// マウスがドロップされた時にドラッグ層内で呼ばれるイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void mouseDrop( object sender, MouseEventArgs e ) {
			this.draging = false;
			this.press = false;
		}

		#endregion
	}
}
