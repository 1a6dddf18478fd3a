/*
 * Builds two forms of the sample GUI. MenuForm holds a fixed settings dialog whose checkbox and
 * two radio groups mirror Manager.FullScreen, the view size and ViewManager.Adsorption. OK copies
 * the controls into those settings and Cancel copies the live settings back into the controls;
 * both then call Manager.ReleaseScreen. LoginForm has two buttons: one switches to a MainScreen
 * built around the form registered as "main", and the other calls Manager.ChangeScreen with null.
 * Both forms place their controls from the current view size in Activate and refresh an FPS label
 * on each Update before calling the base form.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;



using elbeno.solvirel.jp.view;
using elbeno.solvirel.jp.control;

namespace GUISample.forms{
	/// <summary>
	/// MenuFormの概要の説明です。
	/// </summary>
	public class MenuForm : BasicForm
	{

        private Label lblFPS;			//フレームレート表示ラベル
		private Label lblGuide;			//ガイドラベル

		//ダイアログのコントロールー
		private Label lblMessage1;
		private Label lblMessage2;

		private Button btnOk;
		private Button btnCancel;
		/// <summary>
		/// Holds all the settings controls. Only the dialog itself is added to the form, so those
		/// controls are reached through it.
		/// </summary>
		private Dialog dlgMenu;

		private CheckBox checkBox1;

		private RadioButtonGroup rdoGroup1;
		private RadioButton rdo1;
		private RadioButton rdo2;
		private RadioButton rdo3;
		private RadioButton rdo4;

		private RadioButtonGroup rdoGroup2;
		private RadioButton rdo5;
		private RadioButton rdo6;
		private RadioButton rdo7;
		private RadioButton rdo8;

		/// <summary>
		/// Text colour for every control in the dialog and for the login buttons. The FPS and guide
		/// labels use white instead.
		/// </summary>
		Microsoft.Xna.Framework.Color fontColor=Microsoft.Xna.Framework.Color.Black;


        /// <summary>
        /// MenuFormのコンストラクタ
        /// <param name="name">コントロール名</param>
        /// </summary>
		public MenuForm(string name) : base(name)
		{

            lblFPS = new Label("lblFPS", "FPS: 計算中...", 10, 10, Color.White);
			lblGuide = new Label("lblGuide", " > MENU FORM", 10, 50, Color.White);

			//ダイアログのコントロールインスタンス生成
			checkBox1 = new CheckBox("check1", "フルスクリーン", new Point(30,10), fontColor );
			lblMessage1 = new Label("lblMessage1", "解像度選択", 30, 40, fontColor);
			rdoGroup1 = new RadioButtonGroup();
			// These labels must match the sizes passed to SetViewSize in btnOk_MouseUp and
			// compared in btnCancel_MouseUp, one branch per button.
			rdo1 = new RadioButton("rdo1", "640 x 480", new Point(30, 60), fontColor );
			rdo2 = new RadioButton("rdo2", "800 x 600", new Point(30, 80), fontColor );
			rdo3 = new RadioButton("rdo3", "1024 x 768", new Point(30, 100), fontColor );
			rdo4 = new RadioButton("rdo4", "1280 x 1024", new Point(30, 120), fontColor );
			rdoGroup1.Add(rdo1);
			rdoGroup1.Add(rdo2);
			rdoGroup1.Add(rdo3);
			rdoGroup1.Add(rdo4);
			// This is the starting choice until Cancel first copies the live view size back into
			// the buttons.
			rdo1.Checked = true;

			lblMessage2 = new Label("lblMessage2", "ダイアログの吸着", 30, 150, fontColor);
			rdoGroup2 = new RadioButtonGroup();
			// These buttons map to adsorption values 0, 10, 20 and 30 in both the OK and Cancel
			// handlers.
			rdo5 = new RadioButton("rdo5", "無", new Point(30, 170), fontColor );
			rdo6 = new RadioButton("rdo6", "弱", new Point(70, 170), fontColor );
			rdo7 = new RadioButton("rdo7", "中", new Point(110, 170), fontColor );
			rdo8 = new RadioButton("rdo8", "強", new Point(150, 170), fontColor );
			rdoGroup2.Add(rdo5);
			rdoGroup2.Add(rdo6);
			rdoGroup2.Add(rdo7);
			rdoGroup2.Add(rdo8);
			// This is the starting choice, matching the value 20 until the live setting is read
			// back.
			rdo7.Checked = true;

			btnOk = new Button("btnOk", "OK", new Rectangle(30,200,73,31), fontColor );
			btnOk.MouseLeftUp += new MouseEventHandler(btnOk_MouseUp );
			btnCancel = new Button("btnCancel", "CANCEL", new Rectangle(120,200,73,31), fontColor );
			btnCancel.MouseLeftUp += new MouseEventHandler(btnCancel_MouseUp );
			dlgMenu = new Dialog("dlgMenu", "設定", fontColor, new Rectangle(200,200,230,270));

			// The dialog cannot be closed, moved or resized, so the user can leave it only through
			// OK or Cancel, and only Activate sets its position.
			dlgMenu.EnableClose = false; 
			dlgMenu.EnableMove = false; 
			dlgMenu.VerticalResize = false; 
			dlgMenu.HorizontalResize = false;

			dlgMenu.AnchorAllClear();//アンカー処理もクリアしておく

			// Each control's point is relative to where it sits inside the dialog's 230 x 270
			// area, not to the screen.
			dlgMenu.Add(lblMessage1);
			dlgMenu.Add(lblMessage2);
			dlgMenu.Add(checkBox1);
			dlgMenu.Add(rdo1);
			dlgMenu.Add(rdo2);
			dlgMenu.Add(rdo3);
			dlgMenu.Add(rdo4);
			dlgMenu.Add(rdo5);
			dlgMenu.Add(rdo6);
			dlgMenu.Add(rdo7);
			dlgMenu.Add(rdo8);
			dlgMenu.Add(btnOk);
			dlgMenu.Add(btnCancel);



			//コントロールをフォームに追加していく
			this.Add(lblFPS);
			this.Add(lblGuide);
			this.Add(dlgMenu);


		}//MenuForm

        /// <summary>
        /// このフォームがアクティブになったときに呼ばれるメソッド
        /// </summary>
		public override void Activate(){

			// Runs on every activation, so a view size chosen through OK is used the next time the
			// form opens. For example, an 800 x 600 view with a dialog 230 wide and 270 high gives
			// X = 400 - 115 = 285 and Y = 300 - 135 = 165.
			int dlgx = ViewManager.ViewWidth / 2 - dlgMenu.Width / 2;
			int dlgy = ViewManager.ViewHeight / 2 - dlgMenu.Height / 2;

			dlgMenu.X = dlgx;
			dlgMenu.Y = dlgy;


		}//Activate()
		
        /// <summary>
        /// OKボタン(btnOk)がマウスで押されたときに呼ばれるイベントハンドラー
        /// </summary>
        /// <param name="sender">この関数を呼び出したクラス</param>
        /// <param name="e">マウスのイベント情報</param>
		public void btnOk_MouseUp(Object sender, MouseEventArgs e )
		{
				
			//ビュー画面設定
			Manager.FullScreen = checkBox1.Checked;
			// The first checked button in the chain sets the size. If no button in the group is
			// checked, the view size stays as it was.
			if( rdo1.Checked == true )
			{
				Manager.SetViewSize(640, 480);
			}else if( rdo2.Checked == true )
			{
				Manager.SetViewSize(800, 600);
			}else if( rdo3.Checked == true )
			{
				Manager.SetViewSize(1024, 768);
			}else if( rdo4.Checked == true )
			{
				Manager.SetViewSize(1280, 1024);
			}//if

			//ダイアログ吸着設定
			if( rdo5.Checked == true )
			{
				// The same first-match rule applies here: with no button checked, Adsorption keeps
				// its current value.
				ViewManager.Adsorption = 0;
			}else if( rdo6.Checked == true )
			{
				ViewManager.Adsorption = 10;
			}else if( rdo7.Checked == true )
			{
				ViewManager.Adsorption = 20;
			}else if( rdo8.Checked == true )
			{
				ViewManager.Adsorption = 30;
			}//if

			//元の画面に戻る
			Manager.ReleaseScreen();

		}//btnOk_MouseUp


        /// <summary>
        /// btnCancelボタンがマウスで押されたときに呼ばれるイベントハンドラー
        /// </summary>
        /// <param name="sender">この関数を呼び出したクラス</param>
        /// <param name="e">マウスのイベント情報</param>
		public void btnCancel_MouseUp(Object sender, MouseEventArgs e )
		{

			//メニュー画面の値を進入直前の値に戻しておく
			checkBox1.Checked = Manager.FullScreen;

			// This reads the live view size, which OK may have changed on an earlier visit. A size
			// other than the four listed leaves the resolution buttons unchanged.
			if( ViewManager.ViewWidth==640 && ViewManager.ViewHeight==480){
				rdo1.Checked = true;
			}else if( ViewManager.ViewWidth==800 && ViewManager.ViewHeight==600){
				rdo2.Checked = true;
			}else if( ViewManager.ViewWidth==1024 && ViewManager.ViewHeight==768){
				rdo3.Checked = true;
			}else if( ViewManager.ViewWidth==1280 && ViewManager.ViewHeight==1024){
				rdo4.Checked = true;
			}//if

			// An Adsorption value other than 0, 10, 20 or 30 leaves these buttons unchanged.
			if( ViewManager.Adsorption==0 )
			{
				rdo5.Checked = true;
			}else if( ViewManager.Adsorption==10 )
			{
				rdo6.Checked = true;
			}else if( ViewManager.Adsorption==20 )
			{
				rdo7.Checked = true;
			}else if( ViewManager.Adsorption==30 )
			{
				rdo8.Checked = true;
			}//if

			//元の画面に戻る
			Manager.ReleaseScreen();

		}//btnCancel_MouseUp


		/// <summary>
		/// フォームを更新する。
		/// </summary>
		/// <param name="gameTime">GameTime</param>
		public override void Update(GameTime gameTime){
            // Refreshes the FPS text on each update, before the base form updates its controls.
            lblFPS.Text = string.Format("FPS: {0}", ViewManager.FPS);

			base.Update(gameTime);

		}//Update

		
	}//MenuForm


    /// <summary>
    /// LoginForm の概要の説明です。
    /// </summary>
    public class LoginForm : BasicForm{

        private Label lblFPS;			//フレームレート表示ラベル
		private Label lblGuide;			//ガイドラベル

		private Button btnLogin;
		private Button btnExit;

		Microsoft.Xna.Framework.Color fontColor=Microsoft.Xna.Framework.Color.Black;


        /// <summary>
        /// LoginFormのコンストラクタ
        /// <param name="name">コントロール名</param>
        /// </summary>
        public LoginForm(string name) : base(name){
 
            lblFPS = new Label("lblFPS", "FPS: 計算中...", 10, 10, Color.White);
            lblGuide = new Label("lblGuide", "LOGIN FORM", 10, 30, Color.White);

			// These start rectangles only give the buttons their size. Activate sets their X and Y
			// each time the form opens.
			btnLogin = new Button("btnLogin", "LOGIN", new Rectangle(250, 250, 73, 21), fontColor );
			btnLogin.MouseLeftUp += new MouseEventHandler(btnLogin_MouseUp );
			// The buttons are placed only by Activate, so their anchors are cleared here.
			btnLogin.AnchorAllClear();
			btnExit =  new Button("btnExit", "EXIT", new Rectangle(340, 250, 73, 21), fontColor );
			btnExit.MouseLeftUp += new MouseEventHandler(btnExit_MouseUp );
			btnExit.AnchorAllClear();

			//コントロールをフォームに追加していく
			this.Add(lblFPS);
			this.Add(lblGuide);
			this.Add(btnLogin);
			this.Add(btnExit);


        }//LoginForm

        /// <summary>
        /// フォームを更新する。
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public override void Update(GameTime gameTime){
			lblFPS.Text = string.Format("FPS: {0}", ViewManager.FPS);

            base.Update(gameTime);
        }//Update


        /// <summary>
        /// このフォームがアクティブになったときに呼ばれるメソッド
        /// </summary>
        public override void Activate(){

			// For an 800 x 600 view, mx = 400 and my = 300. LOGIN then sits at X 320 and EXIT at X
			// 430, both at Y 300, leaving a 37-pixel gap after the 73-wide LOGIN button.
			int mx = ViewManager.ViewWidth / 2;
			int my = ViewManager.ViewHeight / 2;

			btnLogin.X = mx-80;
			btnLogin.Y = my;
			btnExit.X = mx+30;
			btnExit.Y = my;


        }//Activate()


        /// <summary>
        /// btnLoginボタンがマウスで押されたときに呼ばれるイベントハンドラー
        /// </summary>
        /// <param name="sender">この関数を呼び出したクラス</param>
        /// <param name="e">マウスのイベント情報</param>
		public void btnLogin_MouseUp(Object sender, MouseEventArgs e )
		{
			//変更先の画面
			BasicForm nextForm;
			// A new MainScreen is created on every press, each wrapping the form registered as
			// "main".
			nextForm = Manager.GetForm("main");

			Manager.ChangeScreen( new screens.MainScreen( nextForm ) );


		}//btnLogin_MouseUp


        /// <summary>
        /// btnExitボタンがマウスで押されたときに呼ばれるイベントハンドラー
        /// </summary>
        /// <param name="sender">この関数を呼び出したクラス</param>
        /// <param name="e">マウスのイベント情報</param>
		public void btnExit_MouseUp(Object sender, MouseEventArgs e )
		{
			//変更先の画面
			Manager.ChangeScreen(null);

		}//btnExit_MouseUp


    }//class LoginForm

}//GUISample.forms
