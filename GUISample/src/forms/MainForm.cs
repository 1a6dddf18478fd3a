/*
 * Builds a demo form with FPS and guide labels, two check boxes that open item dialogs, a chat
 * dialog, and MENU and BACK buttons that switch screens. The check boxes drive a fade in Update.
 * While a box is checked, its dialog is visible and its alpha rises by 5 up to 70. When it is
 * unchecked, the alpha falls by 5, and the dialog is hidden once it reaches 0. Closing an item
 * dialog toggles its check box, so hiding always goes through that same fade. Chat text reaches
 * lstMessage either through the Enter key or through the OK button.
 */
using elbeno.solvirel.jp.view;
using elbeno.solvirel.jp.control;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GUISample.forms
{
    public class MainForm : BasicForm
    {
        private Label lblFPS;
        private Label lblGuide;
        private Button btnOk;
        private Button btnMenu;
        private Button btnBack;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private TextBox textbox1;
        private Dialog dlgItem1;
        private Dialog dlgItem2;
        private Dialog dlgChat;
        private ListBox lstMessage;
        private ItemListBox itemList1;
        private ItemListBox itemList2;

        // 文字色
        private Color fontColor = Color.Black;

        public MainForm(string name)
            : base(name)
        {
            lblFPS = new Label("lblFPS", "FPS: 計算中...", 10, 10, Color.White);
            lblGuide = new Label("lblGuide", "MAIN FORM", 10, 30, Color.White);
            // The check boxes sit at x=550, near the right edge of the 640-wide back buffer, and
            // are anchored right instead of left.
            checkBox1 = new CheckBox("check1", "アイテム１",new Point(550,10),Color.White);
            checkBox1.CheckChenged += new CheckChangedEventHandler(checkBox1_CheckChenged);
            checkBox1.AnchorLeft = false;
            checkBox1.AnchorRight = true;
            checkBox2 = new CheckBox("check2", "アイテム２", new Point(550, 30), Color.White);
            checkBox2.CheckChenged += new CheckChangedEventHandler(checkBox2_CheckChenged);
            checkBox2.AnchorLeft = false;
            checkBox2.AnchorRight = true;
            // textbox1 and btnOk share y=160 and height 19, with the button starting at x=205,
            // just past the 200-wide text box. lstMessage is 156 high and ends above them. All
            // three are added to dlgChat, not to the form.
            btnOk = new Button("btnOk", "OK", new Rectangle(205, 160, 40, 19), fontColor);
            btnOk.MouseLeftUp += new MouseEventHandler(button_MouseUp);
            btnOk.AnchorTop = false;
            btnOk.AnchorBottom = true;
            btnOk.AnchorLeft = false;
            btnOk.AnchorRight = true;
            btnMenu = new Button("btnMenu", "MENU", new Rectangle(480, 450, 73, 21), fontColor);
            btnMenu.MouseLeftUp += new MouseEventHandler(btnMenu_MouseUp);
            btnMenu.AnchorTop = false;
            btnMenu.AnchorBottom = true;
            btnMenu.AnchorLeft = false;
            btnMenu.AnchorRight = true;
            // An alpha of 70 matches the ceiling the item-dialog fade in Update climbs to.
            btnMenu.Alpha = 70;
            btnBack = new Button("btnBack", "BACK", new Rectangle(560, 450, 73, 21), fontColor);
            btnBack.MouseLeftUp += new MouseEventHandler(btnBack_MouseUp);
            btnBack.AnchorTop = false;
            btnBack.AnchorBottom = true;
            btnBack.AnchorLeft = false;
            btnBack.AnchorRight = true;
            btnBack.Alpha = 70;
            lstMessage = new ListBox("lstMessage", new Rectangle(0, 0, 250, 156), fontColor);
            lstMessage.AnchorTop = true;
            lstMessage.AnchorBottom = true;
            lstMessage.AnchorLeft = true;
            lstMessage.AnchorRight = true;
            textbox1 = new TextBox("textbox1", "", new Rectangle(0, 160, 200, 19), Color.Red, fontColor, Color.White);
            textbox1.AnchorTop = false;
            textbox1.AnchorLeft = true;
            textbox1.AnchorRight = true;
            textbox1.AnchorBottom = true;
            // The Close handler is assigned rather than added with +=. The dialog starts hidden
            // and is only shown by Update once checkBox1 is checked.
            dlgItem1 = new Dialog("dlgItem1", "アイテム１", fontColor, new Rectangle(240, 100, 200, 182));
            dlgItem1.Close = new MouseEventHandler(btnClose1_MouseLeftUp);
            dlgItem1.AnchorTop = false;
            dlgItem1.AnchorLeft = false;
            dlgItem1.Visible = false;
            // Offset by 40 on each axis from dlgItem1, so the two item dialogs overlap diagonally
            // when both are open.
            dlgItem2 = new Dialog("dlgItem2", "アイテム２", fontColor, new Rectangle(280, 140, 200, 182));
            dlgItem2.Close = new MouseEventHandler(btnClose2_MouseLeftUp);
            dlgItem2.AnchorTop = false;
            dlgItem2.AnchorLeft = false;
            dlgItem2.Visible = false;
            dlgChat = new Dialog("dlgChat", "チャットダイアログ", fontColor, new Rectangle(0, 270, 260, 210));
            dlgChat.Alpha = 70;
            // The chat dialog is bounded to 200–800 wide and 150–600 high, and EnableClose false
            // keeps it from being closed.
            dlgChat.MinimumHeight = 150;
            dlgChat.MaximumHeight = 600;
            dlgChat.MinimumWidth = 200;
            dlgChat.MaximumWidth = 800;
            dlgChat.EnableClose = false;
            dlgChat.AnchorRight = true;
            dlgChat.AnchorBottom = true;
            dlgChat.Add(lstMessage);
            dlgChat.Add(btnOk);
            dlgChat.Add(textbox1);
            itemList1 = new ItemListBox("lstItem1", new Rectangle(0, 0, 190, 154), fontColor);
            itemList1.AnchorTop = true;
            itemList1.AnchorLeft = true;
            itemList1.AnchorBottom = true;
            itemList1.AnchorRight = true;
            itemList2 = new ItemListBox("lstItem2", new Rectangle(0, 0, 190, 154), fontColor);
            itemList2.AnchorTop = true;
            itemList2.AnchorLeft = true;
            itemList2.AnchorBottom = true;
            itemList2.AnchorRight = true;
            // コントロールを追加
            this.Add(this.lblFPS);
            this.Add(this.lblGuide);
            this.Add(this.checkBox1);
            this.Add(this.checkBox2);
            this.Add(this.btnMenu);
            this.Add(this.btnBack);
            this.Add(this.dlgItem1);
            this.Add(this.dlgItem2);
            this.Add(this.dlgChat);
            this.dlgItem1.Add(this.itemList1);
            this.itemList1.Add("ストロベリー");
            this.itemList1.Add("ストロベリー");
            this.itemList1.Add("オレンジ");
            this.itemList1.Add("オレンジ");
            this.itemList1.Add("レモン");
            this.itemList1.Add("レモン");
            this.itemList1.Add("アップル");
            this.itemList1.Add("アップル");
            this.itemList1.Add("チェリー");
            this.itemList1.Add("チェリー");
            this.itemList1.Add("ブドウ");
            this.itemList1.Add("ブドウ");
            this.itemList2.Add("薬草１");
            this.itemList2.Add("薬草１");
            this.itemList2.Add("薬草２");
            this.itemList2.Add("薬草２");
            this.itemList2.Add("薬草３");
            this.itemList2.Add("薬草３");
            // itemList2 is filled before it is attached to dlgItem2, whereas itemList1 is attached
            // first and filled afterwards.
            this.dlgItem2.Add(this.itemList2);
        }

        /// <summary>
        /// oldSize and newSize come from the base form. When they differ, a green notice with the
        /// new size is posted; for example, 800 and 600 give "解像度が 800×600 に変更されました。".
        /// base.Activate runs in either case.
        /// </summary>
        public override void Activate()
        {
            if(oldSize.Width != newSize.Width || oldSize.Height != newSize.Height)
            {
                string str = string.Format("解像度が {0}×{1} に変更されました。",newSize.Width,newSize.Height);
                lstMessage.Add(str, Color.Green);
            }
            base.Activate();
        }

        /// <summary>
        /// Toggling the check box rather than hiding the dialog means an open dialog becomes
        /// unchecked, and Update then fades it out.
        /// </summary>
        void btnClose1_MouseLeftUp(object sender, MouseEventArgs e)
        {
            checkBox1.Checked = !checkBox1.Checked;
        }

        void btnClose2_MouseLeftUp(object sender, MouseEventArgs e)
        {
            checkBox2.Checked = !checkBox2.Checked;
        }

        /// <summary>
        /// Only checking reacts here; unchecking is handled by the fade-out in Update.
        /// </summary>
        void checkBox1_CheckChenged(object sender, CheckChangedEventArgs e)
        {
            if (e.Check)
            {
                dlgItem1.Focas();
            }
        }

        void checkBox2_CheckChenged(object sender, CheckChangedEventArgs e)
        {
            if (e.Check)
            {
                dlgItem2.Focas();
            }
        }

        // コンテンツパイプラインを使用してゲームコンテンツを読み込むために
        // コンテンツマネージャはこのメソッドを使います。
        public override void LoadContent()
        {
            base.LoadContent();
        }

        // ゲームのロジック/アニメーションを実行
        public override void Update(GameTime gameTime)
        {
            // ViewManager.FPS is read through the type name and copied into the label on every
            // Update.
            this.lblFPS.Text = string.Format("FPS: {0}", ViewManager.FPS);

            // DLG1
            if (checkBox1.Checked)
            {
                // Visible is reasserted on every frame while the box is checked. Starting from 0,
                // the alpha reaches 70 after 14 updates.
                dlgItem1.Visible = true;
                if (dlgItem1.Alpha < 70)
                {
                    dlgItem1.Alpha += 5;
                }
            }
            else
            { 
                // Starting from 70, it takes 14 decrements to reach 0, and the dialog is hidden on
                // the following update.
                if(dlgItem1.Alpha > 0)
                {
                    dlgItem1.Alpha -= 5;
                }
                else
                {
                    dlgItem1.Visible = false;
                }
            }

            // DLG2
            if (checkBox2.Checked)
            {
                // Same fade as dlgItem1, driven by checkBox2.
                dlgItem2.Visible = true;
                if (dlgItem2.Alpha < 70)
                {
                    dlgItem2.Alpha += 5;
                }
            }
            else
            {
                if (dlgItem2.Alpha > 0)
                {
                    dlgItem2.Alpha -= 5;
                }
                else
                {
                    dlgItem2.Visible = false;
                }
            }
            base.Update(gameTime);
        }

        public override void KeyUpHandle(Keys key)
        {
            // A message is only sent when Enter is released, Manager.IsInputComplete is true and
            // the text is non-empty. It is posted in fontColor and the box is cleared.
            // base.KeyUpHandle runs for every key.
            if (key == Keys.Enter && Manager.IsInputComplete && textbox1.Text.Length > 0)
            {
                lstMessage.Add(textbox1.Text,fontColor);
                textbox1.Text = string.Empty;
            }
            base.KeyUpHandle(key);
        }

        public void button_MouseUp(object sender, MouseEventArgs e)
        {
            // Unlike Enter, the OK button does not check the text length and posts in blue, so the
            // two routes can be told apart in the list.
            lstMessage.Add(textbox1.Text, Color.Blue);
            textbox1.Text = string.Empty;
        }

        public void btnMenu_MouseUp(object sender, MouseEventArgs e)
        {
            // MENU locks the screen and adds the menu screen with AddScreen, whereas BACK replaces
            // the current screen with ChangeScreen.
            Manager.LockScreen();
            BasicForm menu = Manager.GetForm("menu");
            Manager.AddScreen(new screens.MenuScreen(menu));
        }

        public void btnBack_MouseUp(object sender, MouseEventArgs e)
        {
            // Each press builds a new LoginScreen around the login form instance registered in
            // Game1, fetched by name.
            BasicForm login = Manager.GetForm("login");
            Manager.ChangeScreen(new GUISample.screens.LoginScreen(login));
        }
    }
}
