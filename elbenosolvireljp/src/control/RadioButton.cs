/*
 * Radio buttons with optional grouping. A RadioButtonGroup lists its members and gives each one a
 * back reference. Checking a member, through the Checked setter or a left release while active,
 * first unchecks every member, then sets this one and raises CheckChenged. RadioButton draws a
 * check indicator from the on or off region beside a label child, choosing the region from the
 * checked state on each Update. Alpha changes are passed on to the label.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using elbeno.solvirel.jp.view;


namespace elbeno.solvirel.jp.control {
	/// <summary>
	/// ラジオボタンのグループ化をするクラスです。
	/// </summary>
	public class RadioButtonGroup {
		protected List<AbstractRadioButton> controls = new List<AbstractRadioButton>();

		/// <summary>
		/// 管理下のラジオボタンチェックを解除します。
		/// </summary>
		public void CheckAllClear() {
			foreach( AbstractRadioButton control in controls ) {
				// This goes through the Checked setter, so each member raises CheckChenged with
				// false, even one that is already unchecked.
				control.Checked = false;
			}
		}

		/// <summary>
		/// ラジオボタンをグループに追加します。
		/// </summary>
		/// <param name="control"></param>
		public void Add( AbstractRadioButton control ) {
			// Group is set-only, so a button added to a second group follows only the later group
			// while it stays in the first group's list.
			control.Group = this;
			controls.Add( control );
		}
	}

	/// <summary>
	/// ラジオボタンの基底クラスです。このクラスを継承してラジオボタンの形を作ります。
	/// </summary>
	public abstract class AbstractRadioButton : Control {
		RadioButtonGroup group = null;	//ボタンが所属しているグループを格納

		#region イベント

		public event CheckChangedEventHandler CheckChenged;

		#endregion

		#region プロパティ

		public RadioButtonGroup Group {
			set {
				this.group = value;
			}
		}

		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}

		public bool Checked {
			get {
				return check;
			}
			set {
				// A button not added to a group has no others to clear.
				if( value && this.group != null ) {
					// The group includes this button, so it raises false from the clearing and
					// then true below.
					this.group.CheckAllClear();
				}

				check = value;

				// Raised after every assignment, also when the value did not change.
				if( CheckChenged != null ) {
					CheckChenged( this, new CheckChangedEventArgs( check ) );
				}
			}
		}

		#endregion

		protected Label label;
		protected string text;
		protected Color foreColor;
		protected bool check;

		private bool initialized;

		#region Control メソッド

		public override void Initialize() {
			base.Initialize();
			if( !initialized ) {
				initialized = true;

				this.MouseLeftUp += new MouseEventHandler( AbstractRadioButton_MouseUp );
				this.MouseLeave += new MouseEventHandler( AbstractRadioButton_MouseLeave );
				this.AlphaChanged += new AlphaChangedEventHandler(alphaChanged);
			}
		}
		#endregion

		#region コントロールのイベント

		private void AbstractRadioButton_MouseLeave( object sender, MouseEventArgs e ) {
			if( IsActive ) {
				Form.ActiveControl = null;
			}
		}

		protected virtual void AbstractRadioButton_MouseUp( object sender, MouseEventArgs e ) {
			if( IsActive ) {
				// A click always checks this button and clears the others in its group, if any.
				if( this.group != null ) {
					this.group.CheckAllClear();
				}
				// The field is set after clearing, so listeners see the same false-then-true
				// sequence as through Checked.
				this.check = true;
				if( this.CheckChenged != null ) {
					CheckChenged( this, new CheckChangedEventArgs( check ) );
				}
			}
		}

		private void alphaChanged(object sender, AlphaChangedEventArgs e) {
			// label is set by the subclass; RadioButton assigns it in its constructor before
			// Initialize runs.
			label.Alpha = e.Alpha;
		}

		#endregion
	}

	/// <summary>
	/// ラジオボタンの実装クラスです。
	/// </summary>
	public class RadioButton : AbstractRadioButton {
		/// <summary>
		/// Shared regions used by the short constructor; assign them before a RadioButton is built
		/// that way.
		/// </summary>
		internal static Rectangle ON;	//checked状態の画像を表示するところ
		internal static Rectangle OFF;   //fouce, unchecked状態の画像を表示するところ
		private Rectangle on;
		private Rectangle off;

		/// <summary>
		/// 新たにラジオボタンを作るときはこのメソッドを呼びます。
		/// </summary>
		/// <param name="text">ラジオボタンの表示文字</param>
		/// <param name="pos">ラジオボタンの左上隅の座標</param>
		/// <param name="foreColor">表示文字用の色</param>
		public RadioButton( string name, string text, Point pos, Color foreColor ) : 
			this( name, text, pos, foreColor, ViewManager.DEFAULT_TEXTURE, OFF, ON ) { }

		/// <summary>
		/// ラジオボタンを作る時はこのメソッドを呼びます。ラジオボタンのテクスチャを変更したい人はこれ
		/// を使います。
		/// </summary>
		/// <param name="text">ラジオボタンに表示する文字</param>
		/// <param name="pos">ラジオボタンの左上隅の座標</param>
		/// <param name="foreColor">ラジオボタンに表示している文字の色</param>
		/// <param name="texture">ラジオボタンのテクスチャ</param>
		/// <param name="on">チェック状態の時のラジオボタンの画像の座標（.NETのrectangle型です）</param>
		/// <param name="off">チェックされていない or フォーカスされている状態のラジオボタンの画像の座標</param>
		public RadioButton( string name, string text, Point pos, Color foreColor,
			Texture2D texture, Rectangle off, Rectangle on ) {
			this.name = name;
			this.text = text;
			this.texture = texture;
			this.off = off;
			this.on = on;
			this.foreColor = foreColor;

			// The label sits 3 pixels past the indicator width, so with an on.Width of 16 it
			// starts at x 19.
			this.label = new Label( "label", text, new Point( on.Width + 3, 0 ), foreColor );

			controls = new Dictionary<string, Control>( 1 );
			controls.Add( "label", label );

			srcRect = new Rectangle[1] { off };
			// The indicator and label areas take their size from on, also while off is drawn.
			dstRect = new Rectangle[2] {
					new Rectangle( pos.X, pos.Y, on.Width, on.Height ),
					new Rectangle( pos.X + on.Width, pos.Y, label.Width + 3, label.Height ) };

			Initialize();
		}

		public override void Update( GameTime gameTime, MouseState state, Point offset, Rectangle target ) {
			base.Update( gameTime, state, offset, target );

			// The source region follows check once per Update, after the base update has run.
			if( check ) {
				srcRect[0] = on;
			} else {
				srcRect[0] = off;
			}
		}
	}
}
