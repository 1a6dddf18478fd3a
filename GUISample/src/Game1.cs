/*
 * Sets up a 640×480 XNA game with a visible mouse cursor and registers an item manager and a view
 * manager as game components. LoadContent registers three named forms with the view manager and
 * shows a login screen built on the login form. Draw clears the back buffer before the base call
 * lets the registered components draw over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using elbeno.solvirel.jp.item;
using elbeno.solvirel.jp.view;

namespace GUISample
{
    /// <summary>
    /// これはゲームのメイン クラスです。
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ViewManager viewManager;
        ItemManager itemManager;

        /// <summary>
        /// ゲームの初期化を行います。
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 480;

            itemManager = new ItemManager(this);

            viewManager = new ViewManager(this, graphics);

            // The managers only take part in the game loop once they are in Components; they are
            // added in this order, item manager first.
            Components.Add(itemManager);
            Components.Add(viewManager);

            IsMouseVisible = true;
        }

        /// <summary>
        /// ゲームのコンテンツを読み込みます。
        /// </summary>
        protected override void LoadContent()
        {
            // The names passed here are the keys MainForm later hands to Manager.GetForm ("login",
            // "menu"), so they must stay in step.
            forms.LoginForm login = new forms.LoginForm("login");
            // フォームを作成
            forms.MainForm main = new forms.MainForm("main");
            forms.MenuForm menu = new forms.MenuForm("menu");
            viewManager.AddForm(login);
            viewManager.AddForm(main);
            viewManager.AddForm(menu);

            // 起動フォームのスクリーンを画面に表示
            viewManager.AddScreen(new screens.LoginScreen(login));
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clearing has to come before base.Draw, or it would wipe out whatever the components
            // have just drawn.
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
