/*
 * Builds a nine-slice button from the default texture. The constructor splits the static release
 * and pressed regions with Utility.SetRectangle into two source arrays that share one destination
 * array sized to rect. Initialize then adds a centred label child and subscribes to Resized, once
 * only. Each resize recomputes the slices from the control's current Rectangle and centres the
 * label again. The static regions are read in the constructor, so they must be assigned before any
 * Button is built.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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

			release = new Rectangle[9];
			pressed = new Rectangle[9];
			dstRect = new Rectangle[9];

			// Both calls write dstRect and dst, so the layout from the pressed call is the one
			// kept.
			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, rect, release, dstRect, ref dst );
			Utility.SetRectangle( INNER_PRESSED, OUTER_PRESSED, rect, pressed, dstRect, ref dst );
			this.srcRect = release;

			Initialize();
		}

		#endregion

		#region Control メソッド

		public override void Initialize() {
			base.Initialize();

			if( !initialized ) {
					initialized = true;

					var labelSize = FontDraw.GetSize( text );

					// Centring uses integer division: a Width of 100 and a label width of 41 give
					// 50 - 20 = 30.
					int labelX = Width / 2 - labelSize.Width / 2;
					int labelY = Height / 2 - labelSize.Height / 2;

					controls = new Dictionary<string, Control>( 1 );
					controls.Add( LABEL_NAME, new Label( LABEL_NAME, text, new Point( labelX, labelY ), foreColor ) );


					this.Resized += new ResizeEventHandler(Button_Resized);
			}
		}

		private void Button_Resized(object sender, ResizeEventArgs e) {
			Utility.SetRectangle( INNER_RELEASE, OUTER_RELEASE, this.Rectangle, release, dstRect, ref dst );
			Utility.SetRectangle( INNER_PRESSED, OUTER_PRESSED, this.Rectangle, pressed, dstRect, ref dst );
			this.srcRect = release;

			var labelSize = FontDraw.GetSize( text );

			int labelX = Width / 2 - labelSize.Width / 2;
			int labelY = Height / 2 - labelSize.Height / 2;

			// The label is looked up by LABEL_NAME; it was added in Initialize, which the
			// constructor runs before Resized is subscribed.
			controls[LABEL_NAME].X = labelX;
			controls[LABEL_NAME].Y = labelY;
		}

		#endregion
	}
}
