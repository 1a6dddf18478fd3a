/*
 * Screen that draws a background texture at partial opacity and then lets the base screen draw its
 * form on top. LoadContent must run before Draw, because Draw uses the texture that LoadContent
 * loads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using elbeno.solvirel.jp.view;
using elbeno.solvirel.jp.control;



namespace GUISample.screens{
	/// <summary>
	/// MainScreen の概要の説明です。
	/// </summary>
	class MainScreen : BasicScreen
	{

		Texture2D background;
		/// <summary>
		/// White tint with alpha 100 of 255, which draws the background at about 39% opacity.
		/// </summary>
		Color gridColor = new Color(255, 255, 255, 100);



		/// <summary>
		/// MainScreenのコンストラクタ
		/// <param name="form">フォーム</param>
		/// </summary>
		public MainScreen(BasicForm form)
			: base(form)
		{
		}//MainScreen

		/// <summary>
		///  このクラス内で使われるコンテンツをロードする
		/// </summary>
		public override void LoadContent()
		{
			ContentManager content = Manager.Game.Content;
			// Loads the background through the game's shared ContentManager before the base screen
			// loads its own content.
			background = content.Load<Texture2D>("background");

			base.LoadContent();

		}//LoadContent


		/// <summary>
		/// このクラスの画面を描画する
		/// </summary>
		/// <param name="gameTime">GameTime</param>
		public override void Draw(GameTime gameTime)
		{
			SpriteBatch batch = Manager.SpriteBatch;

			// NonPremultiplied blending treats the tint's alpha as straight alpha, which the 100
			// of 255 opacity depends on.
			batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			batch.Draw(background, Vector2.Zero, gridColor);

			batch.End();

			// The base screen draws after this batch has ended, so everything it draws appears on
			// top of the background.
			base.Draw( gameTime );

		}//Draw

	}//class
}
