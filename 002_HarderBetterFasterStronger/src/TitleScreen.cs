/*
 * Flashes the title words one at a time before play starts. Every 250 ms Update steps to the next
 * word with a sound, and after the last one it switches to in-game music and returns a new
 * MainGame(0). With four words this takes about a second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Harder__Better__Faster__Stronger_ {
    class TitleScreen : GameState {
        private int waited;
        private int currentWord;

        public override GameState Update(GameTime gameTime) {

            waited += gameTime.ElapsedGameTime.Milliseconds;
            if (waited > 250) {
                // Resetting to zero drops any time past 250 ms instead of carrying it over.
                waited = 0;
                currentWord++;
                Sounds.soundBank.GetCue("bewm").Play();
                if (currentWord >= Graphics.TitleText.Length) {
                    Sounds.PlayMusic("ingame");
                    return new MainGame(0);
                }
                
            }

            return this;

        }


        public override void Draw(GameTime gameTime) {

            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);
            SpriteBatch spriteBatch = Graphics.spriteBatch;

            Graphics.DrawBG(Graphics.bg,Color.Snow);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            Texture2D bigText = Graphics.TitleText[currentWord];
            // Centres the word on a fixed 1280x720 screen rather than the title-safe area.
            Vector2 locBig = new Vector2((1280 / 2) - (bigText.Width / 2),
                (720 / 2) - (bigText.Height / 2));
            spriteBatch.Draw(Graphics.TitleText[currentWord], locBig, Color.White);

            spriteBatch.End();

        }
    }
}
