/*
 * Shows the high score table on a tiled background and returns to the title menu on OK, Quit or
 * Cancel; only OK plays the confirm sound. Names come from Game1.HighScoreNames and scores from
 * Game1.HighScores, paired by index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Harder__Better__Faster__Stronger_ {
    class HighScoreScreen : GameState {


        public override GameState Update(GameTime gameTime) {
            if (Input.IsKeyHit(Input.OK)) {
                Sounds.soundBank.GetCue("bewm").Play();
                return new RealTitleScreen();
            }
            if (Input.IsKeyHit(Input.Quit) || Input.IsKeyHit(Input.Cancel)) {
                return new RealTitleScreen();
            }

            return this;
        }



        public override void Draw(GameTime gameTime) {
            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);

            SpriteBatch spriteBatch = Graphics.spriteBatch;
            SpriteFont titleFont = Graphics.fonts[4];
            SpriteFont GUIfont = Graphics.fonts[2];
            Rectangle screen = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            Graphics.DrawBG(Graphics.bg, Color.Snow);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 location = titleFont.MeasureString("EMPLOYEES OF THE");
            // Centres the text in the title-safe area by taking half its width from the area's
            // middle, offset by the area's left edge.
            location.X = (screen.Width / 2) - (location.X / 2) + screen.Left;
            location.Y = screen.Top;
            spriteBatch.DrawString(titleFont, "EMPLOYEES OF THE", location, Color.Black);
            location = titleFont.MeasureString("MONTH");
            location.X = (screen.Width / 2) - (location.X / 2) + screen.Left;
            // The second title line is moved up 24 pixels so the two lines sit closer than a full
            // line height.
            location.Y = screen.Top + location.Y - 24;
            spriteBatch.DrawString(titleFont, "MONTH", location, Color.Black);
            location.X = screen.Left;
            // Starts the table below the title: e.g. top 36 and line height 100 put MONTH at 112
            // and the first row at 112 + (112 - 36 - 24) = 164.
            location.Y = location.Y+(location.Y-screen.Top-24);
            // Loops over HighScores, so HighScoreNames must hold at least as many entries. Names
            // are left-aligned and scores right-aligned against the safe area's right edge, with
            // rows 32 pixels apart.
            for (int i = 0; i < Game1.HighScores.Length; i++) {
                string dataString = Game1.HighScores[i].ToString();
                spriteBatch.DrawString(GUIfont, Game1.HighScoreNames[i], location, Color.Black);
                spriteBatch.DrawString(GUIfont, dataString, new Vector2(screen.Right - GUIfont.MeasureString(dataString).X, location.Y), Color.Black);
                    location.Y += 32;
            }
            Vector2 backLoc = GUIfont.MeasureString("Back");
            backLoc.X = (screen.Width / 2) - (backLoc.X / 2) + screen.Left;
            // This is only a label; Update accepts OK, Quit or Cancel to go back.
            backLoc.Y = screen.Bottom - backLoc.Y - 2;
            spriteBatch.DrawString(GUIfont, "Back", backLoc, Color.SteelBlue);
            spriteBatch.End();
        }

    }
}
