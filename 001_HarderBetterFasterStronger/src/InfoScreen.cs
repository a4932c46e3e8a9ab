/*
 * A three-page handbook: page 0 is the welcome letter, page 1 the controls image and page 2 the
 * credits. Update moves selected as a cursor over three bottom buttons (0 Previous, 1 Next, 2
 * Back) and keeps it off whichever page-turn button would take the page outside 0 to 2. Draw
 * prints the current page and highlights the selected button. Quit or cancel always returns to the
 * title menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Harder__Better__Faster__Stronger_
{
    // Like the title screen, but text
    class InfoScreen : GameState
    {
        /// <summary>
        /// Current page, from 0 to 2; it starts at 0, the welcome letter.
        /// </summary>
        int page;
        /// <summary>
        /// Starts on Next Page because Previous is never reachable on page 0.
        /// </summary>
        int selected = 1;

        public override GameState Update(GameTime gameTime)
        {
            if (Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                // OK acts on the highlighted button; landing on an end page moves the cursor to
                // the other page-turn button, so it never rests on one that would leave the range.
                switch (selected)
                {
                    case 0:
                        page--;
                        // For example, Previous on page 1 lands on page 0 and the cursor jumps to
                        // Next.
                        if (page == 0)
                        {
                            selected = 1;
                        }
                        break;
                    case 1:
                        page++;
                        if (page == 2)
                        {
                            selected = 0;
                        }
                        break;
                    case 2:
                        return new RealTitleScreen();
                }
            }

            if (Input.IsKeyHit(Input.Quit) || Input.IsKeyHit(Input.Cancel))
            {
                // Back
                return new RealTitleScreen();
            }

            Buttons? dir = Input.GetMovementDirection();

            if (dir == Input.Left)
            {
                Sounds.soundBank.GetCue("ontarget").Play();
                selected--;
                // Moving left from Previous, or from Next on page 0 (where Previous is skipped),
                // wraps round to Back.
                if (selected < 0 || (selected == 0 && page == 0))
                {
                    selected = 2;
                }
                // On page 2, moving left from Back would reach Next, which is skipped there, so
                // Previous is chosen.
                if (selected == 1 && page == 2)
                {
                    selected = 0;
                }
            }
            else if (dir == Input.Right)
            {
                Sounds.soundBank.GetCue("ontarget").Play();
                selected++;
                if (selected > 2)
                {
                    // Wrapping past Back lands on the first usable page-turn button: Next on page
                    // 0, Previous on the others.
                    selected = page == 0 ? 1 : 0;
                }
                else if (selected == 1) // Cap non-back to two selected options
                {
                    // Moving right from Previous on page 2 jumps over the skipped Next to Back.
                    selected = page == 2 ? 2 : 1;
                }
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

            Vector2 pos;
            // Each page draws its own heading and body; the button row below is drawn for every
            // page.
            if (page == 1)
            {
                pos = titleFont.MeasureString("CONTROLS");
                pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
                pos.Y = bounds.Top;
                sp.DrawString(titleFont, "CONTROLS", pos, Color.Black);

                pos.X = bounds.Width / 2 - Graphics.controlGfx.Width / 2 + bounds.Left;
                pos.Y = pos.Y + 128;

                sp.Draw(Graphics.controlGfx, pos, Color.White);
            }
            else if (page == 0)
            {
                pos = titleFont.MeasureString("DEAR NEW EMPLOYEE");
                pos.X = bounds.Width / 2 - pos.X / 2 + bounds.X;
                pos.Y = bounds.Y;
                sp.DrawString(titleFont, "DEAR NEW EMPLOYEE", pos, Color.Black);

                string[] strs = new string[] {
                "Welcome to the working world. We're so glad that you're now a part of our",
                "little corporate family. We're gonna leverage your synergy and have you",
                "shove some boxes around for some reason.",
                "",
                "All that matters is that you meet your quota. As your box shoving skill",
                "improves, your quota goes up - we aren't paying you to sit around.",
                "",
                "There's free coffee in the break room." };

                // Letter lines start 128 pixels below the heading's top, each one centred and 32
                // pixels below the last; empty strings leave a blank gap.
                pos.Y = pos.Y + 128;
                foreach (string s in strs)
                {
                    pos.X = bounds.Width / 2 - GUIfont.MeasureString(s).X / 2 + bounds.Left;
                    sp.DrawString(GUIfont, s, pos, Color.Black);

                    pos.Y = pos.Y + 32;
                }
            }
            else if (page == 2)
            {
                pos = titleFont.MeasureString("CREDITS");
                pos.X = bounds.Width / 2 - pos.X / 2 + bounds.Left;
                pos.Y = bounds.Top;
                sp.DrawString(titleFont, "CREDITS", pos, Color.Black);

                string[] strs = new string[] {
                "Game by Rowan Tealby",
                "",
                "All sounds and music are either public domain or made with KQuill's sfxr.",
                "Many thanks to KQuill",
                "",
                "Developed using XNA",
                "",
                "All text typeset in Futura",
                "",
                "Thank you for playing"};

                // The credits start lower, 160 pixels below the heading's top, with the same
                // 32-pixel spacing.
                pos.Y = pos.Y + 160;
                foreach (string s in strs)
                {
                    pos.X = bounds.Width / 2 - GUIfont.MeasureString(s).X / 2 + bounds.Left;
                    sp.DrawString(GUIfont, s, pos, Color.Black);

                    pos.Y = pos.Y + 32;
                }
            }

            // The button row sits 2 pixels above the safe area's bottom, using the height of "<"
            // as the line height.
            pos = new Vector2(bounds.Left, bounds.Bottom - GUIfont.MeasureString("<").Y - 2);
            sp.DrawString(GUIfont, "Previous Page", pos, selected == 0 ? Color.SteelBlue : Color.Black);
            // The slash goes 16 pixels past the measured "Previous Page" text and Next Page a
            // fixed 32 pixels after the slash; Previous Page is drawn on page 0 too but can't be
            // highlighted there.
            pos.X = pos.X + GUIfont.MeasureString("Previous Page").X + 16;
            sp.DrawString(GUIfont, "/", pos, Color.Black);
            pos.X = pos.X + 32;
            sp.DrawString(GUIfont, "Next Page", pos, selected == 1 ? Color.SteelBlue : Color.Black);

            pos.X = bounds.Right - GUIfont.MeasureString("Back").X;
            sp.DrawString(GUIfont, "Back", pos, selected == 2 ? Color.SteelBlue : Color.Black);
            
            sp.End();
        }
    }
}
