/*
 * Adds dragging to a button. A left press while the button is active starts a drag. After that,
 * each Update in which the left button stays down raises MouseDrag whenever the mouse state has
 * changed. The first Update that sees the button released raises MouseDrop, and the class's own
 * drop handler ends the drag and clears the pressed flag. Initialize hooks both handlers only
 * once, guarded by a flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace elbeno.solvirel.jp.control {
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

			if(draging) {
				if( state.LeftButton == ButtonState.Released ) {
					MouseDrop( this, new MouseEventArgs(state.X, state.Y) );
					prevState = state;
				}

				else {
					// Whole states are compared, so a drag event fires only on frames where the
					// position or the buttons changed, not on every held frame.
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
			// Changing the active state abandons a drag in progress, so no MouseDrop follows it.
			this.draging = false;
		}


		#endregion

		#region コントロールのイベント

		protected override void Button_MouseDown( object sender, MouseEventArgs e ) {
			if( IsActive ) {
				base.Button_MouseDown( sender, e );
				draging = true;
			}
		}

		/// <summary>
		/// Overridden empty so that the base class's leave handling is skipped. A drag keeps
		/// running while the pointer is outside the button, because Update checks only the draging
		/// flag.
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
