/*
 * Shows a three-page information screen: page 0 is a welcome letter, page 1 the controls image and
 * page 2 the credits. A bottom bar offers Previous Page, Next Page and Back. Update moves a cursor
 * over the three bar entries and turns pages on OK. Draw reads the same page and selected fields
 * to pick the page content and to tint the selected entry steel blue. A new instance starts on
 * page 0 with Next Page selected.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Harder__Better__Faster__Stronger_
{
    class InfoScreen : GameState
    {

        /// <summary>
        /// Adds to the note above that 2 is Back. The update logic keeps the cursor off Previous on
        /// page 0 and off Next on page 2.
        /// </summary>
        int selected = 1; //0 for previous 1 for next
        /// <summary>
        /// Stays within 0 to 2, because Previous can't be chosen on page 0 and Next can't be chosen
        /// on page 2.
        /// </summary>
        int page;

        public override GameState Update(GameTime gameTime)
        {
            if(Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                // After a page turn, the cursor moves off any entry the new page doesn't allow.
                // For example, Next on page 1 goes to page 2 and drops the cursor to Previous.
                switch (selected)
                {
                    case 0:
                        page--;
                        if (page == 0)
                            selected = 1;
                        break;
                    case 1:
                        page++;
                        if (page == 2)
                            selected = 0;
                        break;
                    case 2:
                        return new RealTitleScreen();
                }
            }
            // Quit or Cancel leaves from any page, whatever the cursor is on.
            if(Input.IsKeyHit(Input.Quit) || Input.IsKeyHit(Input.Cancel))
            {
                return new RealTitleScreen();
            }

            Buttons? mv = Input.GetMovementDirection();
            if(mv == Input.Left)
            {
                Sounds.soundBank.GetCue("ontarget").Play();
                selected--;
                // Moving left wraps from Previous to Back, and on page 0 it also skips Previous.
                // For example, page 0 with Next selected goes 1 → 0 → 2.
                if (selected < 0 || (selected == 0 && page == 0))
                {
                    selected = 2;
                }
                // On the last page Next is skipped going left: Back (2) steps to 1 and lands on
                // Previous (0).
                if (selected == 1 && page == 2)
                    selected = 0;
            }
            else if(mv == Input.Right)
            {
                Sounds.soundBank.GetCue("ontarget").Play();
                selected++;
                if (selected > 2)
                {
                    // Wrapping past Back lands on the first allowed entry: Next on page 0,
                    // Previous on the other pages.
                    selected = page == 0 ? 1 : 0;
                }
                else if (selected == 1)
                {
                    // On page 2, stepping right from Previous skips Next and goes to Back.
                    selected = (page == 2) ? 2 : 1;
                }
            }

            return this;
        }

        public override void Draw(GameTime gameTime)
        {
            Graphics.graphics.GraphicsDevice.Clear(Color.WhiteSmoke);

            SpriteBatch sb = Graphics.spriteBatch;
            SpriteFont titleFont = Graphics.fonts[4];
            SpriteFont GUIfont = Graphics.fonts[2];
            Rectangle titleSafeArea = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            Graphics.DrawBG(Graphics.bg, Color.Snow);

            sb.Begin(SpriteBlendMode.AlphaBlend);

            if (page == 1)
            {
                //controls!
                Vector2 pos = titleFont.MeasureString("CONTROLS");
                // Centres the heading in the title-safe area by placing it half its measured width
                // left of the area's midpoint.
                pos.X = titleSafeArea.Width / 2 - pos.X / 2 + titleSafeArea.Left;
                pos.Y = titleSafeArea.Top;
                sb.DrawString(titleFont, "CONTROLS", pos, Color.Black);

                // The controls picture is centred the same way and placed 128 pixels below the
                // heading's top.
                pos.X = titleSafeArea.Width / 2 - Graphics.controlGfx.Width / 2 + titleSafeArea.Left;
                pos.Y = pos.Y + 128;
                sb.Draw(Graphics.controlGfx, pos, Color.White);
            }
            else if (page == 0)
            {
                Vector2 pos = titleFont.MeasureString("DEAR NEW EMPLOYEE");
                pos.X = titleSafeArea.Width / 2 - pos.X / 2 + titleSafeArea.Left;
                pos.Y = titleSafeArea.Y;
                sb.DrawString(titleFont, "DEAR NEW EMPLOYEE", pos, Color.Black);

                string[] letter = new string[] { "Welcome to the working world. We're so glad that you're now a part of our",
                "little corporate family. We're gonna leverage your synergy and have you",
                "shove some boxes around for some reason.", "",
                "All that matters is that you meet your quota. As your box shoving skill", 
                "improves, your quota goes up - we aren't paying you to sit around.", "",
                "There's free coffee in the break room."};

                pos.Y = pos.Y + 128;

                foreach (string l in letter)
                {
                    // Each line is centred on its own width and the lines step down a fixed 32
                    // pixels, so empty strings act as blank spacer lines.
                    pos.X = titleSafeArea.Width / 2 - GUIfont.MeasureString(l).X / 2 + titleSafeArea.Left;
                    sb.DrawString(GUIfont, l, pos, Color.Black);
                    pos.Y = pos.Y + 32;
                }
            }
            else if (page == 2)
            {
                Vector2 pos = titleFont.MeasureString("CREDITS");
                pos.X = titleSafeArea.Width / 2 - pos.X / 2 + titleSafeArea.Left;
                pos.Y = titleSafeArea.Y;
                sb.DrawString(titleFont, "CREDITS", pos, Color.Black);

                string[] credits = new string[]{"Game by Jordan Vale", "", "All sounds and music are either public domain or made with DrPetter's sfxr.",
                    "Many thanks to DrPetter", "", "Developed using XNA", "", "All text typeset in Futura", "", "Thank you for playing"};
                
                // Credits start 160 pixels below the heading, lower than the letter's 128.
                pos.Y = pos.Y + 160;

                foreach (string c in credits)
                {
                    pos.X = titleSafeArea.Width / 2 - GUIfont.MeasureString(c).X / 2 + titleSafeArea.Left;
                    sb.DrawString(GUIfont, c, pos, Color.Black);
                    pos.Y = pos.Y + 32;
                }
            }

            //cursory subpage changing controls

            Vector2 barPos = new Vector2(titleSafeArea.Left, titleSafeArea.Bottom - GUIfont.MeasureString("<").Y - 2);
            // The bar sits at the bottom of the title-safe area, raised by the height of "<" plus
            // 2 pixels, and only the entry matching selected is tinted. Previous Page is drawn on
            // page 0 too, where it can't be selected.
            sb.DrawString(GUIfont, "Previous Page", barPos, selected == 0 ? Color.SteelBlue : Color.Black);
            barPos.X = barPos.X + GUIfont.MeasureString("Previous Page").X + 16;
            sb.DrawString(GUIfont, "/", barPos, Color.Black);
            barPos.X = barPos.X + 32;
            sb.DrawString(GUIfont, "Next Page", barPos, selected == 1 ? Color.SteelBlue : Color.Black);
            // Back is right-aligned against the safe area's right edge, apart from the other two
            // entries.
            barPos.X = titleSafeArea.Right - GUIfont.MeasureString("Back").X;
            sb.DrawString(GUIfont, "Back", barPos, selected == 2 ? Color.SteelBlue : Color.Black);

            sb.End();
        }
    }
}
