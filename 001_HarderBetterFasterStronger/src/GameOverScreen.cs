/*
 * Shows the end-of-game notice until A or B is newly pressed on the controlling pad, then plays a
 * sound, switches to the title music and hands control back to the title screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Harder__Better__Faster__Stronger_
{
    // Shown when the time runs out, in the look of the high score screen
    class GameOverScreen : GameState
    {
        public override GameState Update(GameTime gameTime)
        {
            if (Input.IsKeyHit(Input.OK) || Input.IsKeyHit(Input.Cancel))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                Sounds.PlayMusic("titlemusic");
                return new RealTitleScreen();
            }

            return this;
        }

        public override void Draw(GameTime gameTime)
        {
            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);
            SpriteBatch sp = Graphics.spriteBatch;

            // Fonts by index, since part 002's Graphics has no Fonts enum: 4 is the heading font
            // and 2 the GUI font.
            SpriteFont titleFont = Graphics.fonts[4];
            SpriteFont GUIfont = Graphics.fonts[2];
            Rectangle bounds = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            Graphics.DrawBG(Graphics.bg, Color.Snow);

            sp.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 pos = titleFont.MeasureString("GAME OVER");
            // Centres text in the title-safe area: half the area's width, minus half the text's
            // width, shifted right by the area's left edge.
            pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
            pos.Y = bounds.Top;
            sp.DrawString(titleFont, "GAME OVER", pos, Color.Black);

            string line = "Time's up. Please clear out your desk.";
            // The message sits 160 pixels below the top of the heading.
            pos.Y = pos.Y + 160;
            pos.X = bounds.Width / 2 - GUIfont.MeasureString(line).X / 2 + bounds.Left;
            sp.DrawString(GUIfont, line, pos, Color.Black);

            pos = GUIfont.MeasureString("Back");
            pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
            // Back is placed by its own measured height so that it ends two pixels above the
            // bottom of the safe area.
            pos.Y = bounds.Bottom - pos.Y - 2;
            sp.DrawString(GUIfont, "Back", pos, Color.SteelBlue);

            sp.End();
        }
    }
}
