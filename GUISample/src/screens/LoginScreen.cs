/*
 * A screen for a form that draws a background texture, tinted semi-transparent, before the base
 * screen draws over it. The texture is loaded through the game's shared ContentManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using elbeno.solvirel.jp.view;
using elbeno.solvirel.jp.control;

namespace GUISample.screens
{
    public class LoginScreen : BasicScreen
    {
        Texture2D background;

        /// <summary>
        /// An alpha of 100 out of 255 gives about 39% opacity for the background.
        /// </summary>
        Color gridColor = new Color(255, 255, 255, 100);

        public LoginScreen(BasicForm form)
            : base(form)
        {
        }

        public override void LoadContent()
        {
            ContentManager content = this.Manager.Game.Content;
            // The "background" asset must exist under the Content root directory set in Game1.
            background = content.Load<Texture2D>("background");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = Manager.SpriteBatch;
            // NonPremultiplied blending makes the straight alpha in gridColor take effect as
            // transparency.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(background, Vector2.Zero, gridColor);
            spriteBatch.End();

            // base.Draw comes after the background so that it draws on top.
            base.Draw(gameTime);
        }
    }
}
