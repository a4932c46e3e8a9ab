/*
 * Shows the title word images one after another, each for about 250 ms with a click at each step,
 * then switches to the in-game music and returns a new MainGame(0). Draw centres the current image
 * on a 1280 by 720 screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Harder__Better__Faster__Stronger_
{
    // Brief title screen preceding the real one
    class TitleScreen : GameState
    {
        private int waited;
        private int currentWord = 0;

        public override GameState Update(GameTime gameTime)
        {
            waited = waited + gameTime.ElapsedGameTime.Milliseconds;

            if (waited > 250)
            {
                // Any time past 250 ms is dropped on reset, so each word stays up for at least 250
                // ms.
                waited = 0;
                currentWord = currentWord + 1;
                Sounds.soundBank.GetCue("bewm").Play();
                
                // With four images the switch happens at the fourth step; since it comes before
                // Draw, currentWord never indexes past the array.
                if (currentWord >= Graphics.TitleText.Length)
                {
                    Sounds.PlayMusic("ingame");
                    return new MainGame(0);
                }
            }

            return this;
        }

        public override void Draw(GameTime gameTime)
        {
            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);
            SpriteBatch sp = Graphics.spriteBatch;

            Graphics.DrawBG(Graphics.bg, Color.Snow);

            sp.Begin(SpriteBlendMode.AlphaBlend);
            Texture2D txt = Graphics.TitleText[currentWord];
            // 640 and 360 are the centre of the 1280 by 720 screen, so subtracting half of each
            // size centres the image.
            Vector2 pos = new Vector2(640 - txt.Width / 2, 360 - txt.Height / 2);
            sp.Draw(Graphics.TitleText[currentWord], pos, Color.White);
            sp.End();
        }
    }
}
