/*
 * Shows the stored high scores over the tiled background and goes back to the title menu when OK,
 * quit or cancel is pressed. Update returns a new RealTitleScreen to switch screens, or itself to
 * stay. Draw lays out a two-line heading, then one row per score with the name at the left edge
 * and the score right-aligned, and a highlighted Back label at the bottom.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Harder__Better__Faster__Stronger_
{
    // High score screen
    class HighScoreScreen : GameState
    {
        public override GameState Update(GameTime gameTime)
        {
            if (Input.IsKeyHit(Input.OK))
            {
                // Only the OK path plays the click sound; quit and cancel go back silently.
                Sounds.soundBank.GetCue("bewm").Play();
                // "Back"
                return new RealTitleScreen();
            }

            if (Input.IsKeyHit(Input.Quit) || Input.IsKeyHit(Input.Cancel))
            {
                return new RealTitleScreen();
            }

            return this;
        }

        public override void Draw(GameTime gameTime)
        {
            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);
            SpriteBatch sp = Graphics.spriteBatch;

            SpriteFont titleFont = Graphics.fonts[(int)Graphics.Fonts.TITLE];
            SpriteFont GUIfont = Graphics.fonts[(int)Graphics.Fonts.GUI];
            Rectangle bounds = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            Graphics.DrawBG(Graphics.bg, Color.Snow);

            sp.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 pos = titleFont.MeasureString("EMPLOYEES OF THE");
            pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
            pos.Y = bounds.Top;
            sp.DrawString(titleFont, "EMPLOYEES OF THE", pos, Color.Black);

            pos = titleFont.MeasureString("MONTH");
            pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
            // The second heading line goes down by its own height minus 24 pixels, so the two
            // lines sit closer than a full line apart.
            pos.Y = bounds.Top + pos.Y - 24;
            sp.DrawString(titleFont, "MONTH", pos, Color.Black);
            pos.X = bounds.Left;
            // This adds the heading height minus 48 to the second line's top; with a height of 80,
            // MONTH sits at Top+56 and the first row at Top+88.
            pos.Y = pos.Y + (pos.Y - bounds.Top - 24);

            // Names are read with the same index as scores, so HighScoreNames needs at least as
            // many entries as HighScores.
            for (int i = 0; i < Game1.HighScores.Length; i++)
            {
                string score = Game1.HighScores[i].ToString();

                sp.DrawString(GUIfont, Game1.HighScoreNames[i], pos, Color.Black);
                // Right-aligns each score by taking its measured width from the safe area's right
                // edge.
                sp.DrawString(GUIfont, score, new Vector2(bounds.Right - GUIfont.MeasureString(score).X, pos.Y), Color.Black);

                pos.Y = pos.Y + 32;
            }

            pos = GUIfont.MeasureString("Back");
            pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
            pos.Y = bounds.Bottom - pos.Y - 2;
            sp.DrawString(GUIfont, "Back", pos, Color.SteelBlue);
            
            sp.End();
        }
    }
}
