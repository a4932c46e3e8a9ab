/*
 * Main title screen, run as a state machine on fadeState: 0 fades the title in over FADE_TIME
 * milliseconds, 1 pulses a press-A prompt, 2 waits for the storage-device selector opened at the
 * end of stage 1, and 3 runs the four-item menu. The controller that presses OK in stage 0 or 1
 * becomes Input.controllingPlayer, which the selector, sign-in check and marketplace calls then
 * use. Update returns a new screen for the game, the handbook or the high scores, and itself
 * otherwise. Draw reads fadeState and fadeIn to choose what to show.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Harder__Better__Faster__Stronger_
{
    // The actual title screen
    class RealTitleScreen : GameState
    {
        /// <summary>
        /// Milliseconds for the title fade-in, and for each half of the prompt's pulse.
        /// </summary>
        private const float FADE_TIME = 3000f;
        /// <summary>
        /// Stage from 0 to 3; it only ever increases.
        /// </summary>
        private int fadeState;
        /// <summary>
        /// Elapsed milliseconds during stage 0; during stage 1 it is the prompt's brightness, kept
        /// between 1 and FADE_TIME.
        /// </summary>
        private int fadeIn;
        /// <summary>
        /// +1 while the prompt brightens and -1 while it dims.
        /// </summary>
        private int fadeInMul = 1;
        private int selected;
        private string[] menu = new string[] { "Get to Work", "Employee Handbook", "Employees of the Month", "Quit" };
        /// <summary>
        /// Only set when InitStorage actually opens the selector.
        /// </summary>
        IAsyncResult result;

        public override GameState Update(GameTime gameTime)
        {
            // Set on every update, so the third item follows the trial status if it changes while
            // this screen is up.
            menu[2] = Guide.IsTrialMode ? "Unlock Full Game" : "Employees of the Month";

            switch (fadeState)
            {
                // Wait a while for the 'title' to show
                case 0:
                    fadeIn += gameTime.ElapsedGameTime.Milliseconds;
                    // Pressing OK skips the rest of the fade and also picks the controlling
                    // player.
                    if (fadeIn > FADE_TIME || CheckForPressA())
                    {
                        fadeIn = 0;
                        fadeState++;
                    }
                    break;
                // Fade test to black, wait for player to press A
                case 1:
                    fadeIn += gameTime.ElapsedGameTime.Milliseconds * fadeInMul;
                    // Bounces at either end: with fadeIn at 3016 the direction flips and the value
                    // clamps to 3000, then it counts down until it reaches 0 or below, clamps to 1
                    // and rises again.
                    if (fadeIn > FADE_TIME || fadeIn <= 0)
                    {
                        fadeInMul *= -1;
                        fadeIn = (int)MathHelper.Clamp(fadeIn, 1, FADE_TIME);
                    }

                    if (CheckForPressA())
                    {
                        Sounds.soundBank.GetCue("bewm").Play();
                        fadeState++;
                        // InitStorage either opens the selector or advances fadeState once more,
                        // so stage 2 is skipped whenever result was not set.
                        InitStorage();
                    }
                    break;
                // Wait for storage device selection thing to close
                case 2:
                    // The selector runs asynchronously, so it is polled once per frame until done.
                    if (result.IsCompleted)
                    {
                        Game1.sd = Guide.EndShowStorageDeviceSelector(result);
                        // Scores are loaded only when a connected device was chosen; otherwise the
                        // menu opens without loading them.
                        if (Game1.sd != null && Game1.sd.IsConnected)
                        {
                            Game1.LoadHighScores();
                        }

                        fadeState++;
                    }
                    break;
                // Title screen ready for use
                case 3:
                    if (Input.IsKeyHit(Input.OK))
                    {
                        Sounds.soundBank.GetCue("bewm").Play();
                        if (selected == 0)
                        {
                            // Start game!
                            Sounds.musicCue.Stop(AudioStopOptions.Immediate);
                            // The title music is stopped here; TitleScreen starts the in-game
                            // music once its words have been shown.
                            return new TitleScreen();
                        }
                        if (selected == 1)
                        {
                            // Help...
                            return new InfoScreen();
                        }
                        if (selected == 2)
                        {
                            // In trial mode the third item opens a purchase path and stays on this
                            // screen instead of showing the scores.
                            if (Guide.IsTrialMode)
                            {
                                // Buy the game
                                if (Gamer.SignedInGamers[Input.controllingPlayer] == null)
                                {
                                    // The controlling player has no signed-in profile, so a
                                    // message box is shown in place of the marketplace.
                                    string[] options = new string[] { "OK" };
                                    Guide.BeginShowMessageBox(Input.controllingPlayer, "Signed In Player Cannot Purchase", "Please sign in as a player with permission to make marketplace purchases.", options, 0, MessageBoxIcon.None, null, null);
                                }
                                else
                                {
                                    Guide.ShowMarketplace(Input.controllingPlayer);
                                }
                            }
                            else
                            {
                                // High scores
                                return new HighScoreScreen();
                            }                            
                        }
                        // After ExitGame the method goes on to the movement code below and returns
                        // this screen.
                        if (selected == 3)
                        {
                            // Quit game
                            Game1.ExitGame();
                        }
                    }

                    // Move selection up and down
                    Buttons? dir = Input.GetMovementDirection();

                    if (dir == Input.Up)
                    {
                        // Up and Down wrap round the menu: Up from the first item goes to Quit,
                        // and Down from Quit goes back to the first.
                        selected--;
                        if (selected < 0)
                        {
                            selected = menu.Length - 1;
                        }
                        Sounds.soundBank.GetCue("ontarget").Play();
                    }
                    else if (dir == Input.Down)
                    {
                        selected++;
                        if (selected >= menu.Length)
                        {
                            selected = 0;
                        }
                        Sounds.soundBank.GetCue("ontarget").Play();
                    }
                    break;
            }

            return this;
        }

        private void InitStorage()
        {
            // Begin storage detection
            if (Game1.sd == null && !Guide.IsVisible && Gamer.SignedInGamers[Input.controllingPlayer] != null)
            {
                // The selector opens only when no device is held yet, the guide is closed and the
                // controlling player is signed in.
                result = Guide.BeginShowStorageDeviceSelector(Input.controllingPlayer, null, null);
            }
            else
            {
                // Stage 2 is skipped by moving straight on to the menu.
                fadeState++;
            }
            
        }

        private bool CheckForPressA()
        {
            // If a player has pressed a, select them as the controller
            PlayerIndex? index = Input.IsKeyHitAny(Input.OK);
            if (index != null)
            {
                // Any controller's OK claims control, not only player one.
                Input.controllingPlayer = index.Value;
                return true;
            }

            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            Graphics.graphics.GraphicsDevice.Clear(Color.Snow);
            SpriteBatch sp = Graphics.spriteBatch;

            SpriteFont bigFont = Graphics.fonts[(int)Graphics.Fonts.Bigggg];
            SpriteFont menuFont = Graphics.fonts[(int)Graphics.Fonts.Menu];
            SpriteFont smallFont = Graphics.fonts[(int)Graphics.Fonts.GUI];
            Rectangle bounds = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;
            Vector2 pos = new Vector2();
            pos.X = bounds.X;
            // The first title line sits at the safe area's left, 72 pixels down; the second is
            // right-aligned with its top at its own measured height plus 24, and the byline is
            // fixed 216 pixels from the right edge, 256 down.
            pos.Y = 72;
            Vector2 posfaster = bigFont.MeasureString("FASTER! STRONGER!");
            posfaster.X = bounds.Right - posfaster.X;
            posfaster.Y = posfaster.Y + 24;

            Vector2 posad;
            posad = new Vector2();
            posad.X = bounds.Right - 216;
            posad.Y = 256;
            Vector2 t;

            switch (fadeState)
            {
                // Title Screen fade in
                case 0:
                    // fadeIn / FADE_TIME goes from 0 to 1 during stage 0, so after 1500 ms the
                    // background and text are drawn at half alpha.
                    Graphics.DrawBG(Graphics.bg, new Color(Color.Snow, fadeIn / FADE_TIME));
                    sp.Begin();
                    Color c = new Color(Color.Black, fadeIn / FADE_TIME);
                    sp.DrawString(bigFont, "HARDER! BETTER!", pos, c);
                    sp.DrawString(bigFont, "FASTER! STRONGER!", posfaster, c);
                    sp.DrawString(smallFont, "By Rowan Tealby", posad, c);
                    break;
                // Press A message, wait for input
                case 1:
                    Graphics.DrawBG(Graphics.bg, Color.Snow);
                    sp.Begin();
                    sp.DrawString(bigFont, "HARDER! BETTER!", pos, Color.Black);
                    sp.DrawString(bigFont, "FASTER! STRONGER!", posfaster, Color.Black);
                    sp.DrawString(smallFont, "By Rowan Tealby", posad, Color.Black);
                    // The prompt's alpha follows the pulsing fadeIn, from 1/3000 up to full.
                    Color a = new Color(Color.Black, fadeIn / FADE_TIME);
                    t = menuFont.MeasureString("Press A, please.");
                    t.X = bounds.Width / 2 - t.X / 2 + bounds.Left;
                    // The prompt is centred across the safe area, and its top is at 400 plus one
                    // and a half times its height.
                    t.Y = 400 + t.Y * 1.5f;
                    sp.DrawString(menuFont, "Press A, please.", t, a);
                    break;
                // Menu
                default:
                    Graphics.DrawBG(Graphics.bg, Color.Snow);
                    sp.Begin();
                    sp.DrawString(bigFont, "HARDER! BETTER!", pos, Color.Black);
                    sp.DrawString(bigFont, "FASTER! STRONGER!", posfaster, Color.Black);
                    sp.DrawString(smallFont, "By Rowan Tealby", posad, Color.Black);

                    for (int i = menu.Length - 1; i >= 0; i--)
                    {
                        t = menuFont.MeasureString(menu[i]);
                        t.X = bounds.Width / 2 - t.X / 2 + bounds.Left;
                        // Items stack upward from the safe area's bottom by their own height: Quit
                        // (i = 3) ends at the bottom edge and the first item sits four heights up.
                        t.Y = bounds.Bottom - t.Y * (menu.Length - i);
                        sp.DrawString(menuFont, menu[i], t, selected == i ? Color.SteelBlue : Color.Black);
                    }
                    break;
            }

            // Every stage's branch calls Begin, so this single End closes whichever batch was
            // opened.
            sp.End();
        }
    }
}
