/*
 * Title menu driven by fadeState: 0 fades the background and title in over FADE_TIME milliseconds,
 * 1 pulses a press-A prompt, 2 waits for the storage device selector, and 3 runs the menu. The
 * player who presses OK in state 0 or 1 becomes Input.controllingPlayer, whose sign-in and storage
 * device are used from then on. Draw reads the same fadeState and fadeIn and draws the full menu
 * for both state 2 and state 3. Menu choices return a new screen, open the guide, or exit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Harder__Better__Faster__Stronger_ {
    class RealTitleScreen : GameState {
        /// <summary>
        /// Milliseconds for the opening fade and for each half of the prompt's pulse.
        /// </summary>
        const float FADE_TIME = 3000;

        /// <summary>
        /// +1 while the prompt brightens, -1 while it dims.
        /// </summary>
        int fadeInMul = 1;
        /// <summary>
        /// 0 fade-in, 1 prompt, 2 storage wait, 3 menu.
        /// </summary>
        int fadeState = 0;
        /// <summary>
        /// Milliseconds into the current fade; Draw divides it by FADE_TIME to get the alpha.
        /// </summary>
        int fadeIn = 0;

        string[] menu = new []{"Get to Work", "Employee Handbook", "Employees of the Month", 
            "Options",
            "Quit"};
        int selected = 0;
        /// <summary>
        /// Async handle from the storage selector, set only when InitStorage opens it.
        /// </summary>
        IAsyncResult result;

        public override GameState Update(GameTime gameTime) {
            // Refreshed every update so the third entry matches the current trial status.
            menu[2] = (Guide.IsTrialMode ? "Unlock Full Game" : "Employees of the Month");
            switch (fadeState) {
                case 0:
                    fadeIn += gameTime.ElapsedGameTime.Milliseconds;
                    if (fadeIn > FADE_TIME || CheckForPressA()) {
                        // Reset so the prompt in state 1 starts transparent.
                        fadeIn = 0;
                        fadeState++;
                    }
                    break;
                case 1:
                    fadeIn += gameTime.ElapsedGameTime.Milliseconds * fadeInMul;
                    // Bounces fadeIn between 1 and FADE_TIME. For example, 2990 + 16 = 3006 flips
                    // the sign and clamps to 3000, then fadeIn counts down until it reaches 0 or
                    // below, is clamped to 1, and counts up again.
                    if (fadeIn > FADE_TIME || fadeIn <= 0) {
                        fadeInMul *= -1;
                        fadeIn = (int)MathHelper.Clamp(fadeIn, 1, FADE_TIME);
                    }
                    if (CheckForPressA()) {
                        Sounds.soundBank.GetCue("bewm").Play();
                        // fadeState becomes 2 before InitStorage, which may bump it to 3 straight
                        // away.
                        fadeState++;
                        InitStorage();
                    }
                    break;
                case 2:
                    // Only reached when InitStorage started the selector, so result is set.
                    if (result.IsCompleted) {
                        Game1.sd = Guide.EndShowStorageDeviceSelector(result);
                        // A cancelled selection gives null; the menu still opens, just without
                        // loaded scores and settings.
                        if (Game1.sd != null && Game1.sd.IsConnected) {
                            Game1.LoadHighScoresAndSettings();
                        }
                        fadeState++;
                    }
                    break;
                case 3:
                    if (Input.IsKeyHit(Input.OK)) {
                        Sounds.soundBank.GetCue("bewm").Play();
                        switch (selected) {
                            case 0:
                                // Stops the title music at once; TitleScreen starts the in-game
                                // music when it finishes.
                                Sounds.musicCue.Stop(AudioStopOptions.Immediate);
                                return new TitleScreen();
                            case 1:
                                return new InfoScreen();
                            case 2:
                                // In trial mode this entry buys the game instead: a signed-in
                                // player gets the marketplace, anyone else gets a message box, and
                                // the menu stays up either way.
                                if (Guide.IsTrialMode) {
                                    if (Gamer.SignedInGamers[Input.controllingPlayer] != null) {
                                        Guide.ShowMarketplace(Input.controllingPlayer);
                                        break;
                                    } else {
                                        string[] messages = { "OK" };
                                        Guide.BeginShowMessageBox(Input.controllingPlayer,
                                                                 "Signed In Player Cannot Purchase",
                                                                 "Please sign in as a player with permission to make marketplace purchases.",
                                                                 messages,
                                                                 0,
                                                                 MessageBoxIcon.None,
                                                                 null, null);
                                        break;
                                    }
                                } else {
                                    return new HighScoreScreen();
                                }
                            case 3:
                                return new OptionsScreen();
                            case 4:
                                // Falls through to the movement check below and returns this
                                // screen.
                                Game1.ExitGame();
                                break;
                        }
                    }
                    // Up and down wrap around the five entries, e.g. up from 0 selects 4.
                    Buttons? move = Input.GetMovementDirection();
                    if (move == Input.Up) {
                        selected--;
                        if (selected < 0) { selected = menu.Length - 1; }
                        Sounds.soundBank.GetCue("ontarget").Play();
                    } else if (move == Input.Down) {
                        selected++;
                        if (selected >= menu.Length) { selected = 0; }
                        Sounds.soundBank.GetCue("ontarget").Play();
                    }
                    break;
            }

            return this;
        }

        void InitStorage() {
            // The selector opens only if no device is chosen yet, the guide is closed and the
            // controlling player is signed in. Otherwise state 2 is skipped, since it would read a
            // result that was never set.
            if (Game1.sd == null && !Guide.IsVisible && Gamer.SignedInGamers[Input.controllingPlayer] != null) {
                result = Guide.BeginShowStorageDeviceSelector(Input.controllingPlayer, null, null);
            } else {
                fadeState++;
            }
        }

        bool CheckForPressA() {
            // Any controller counts; the one that pressed becomes the controlling player for
            // sign-in, storage and guide calls.
            PlayerIndex? pressedStart = Input.IsKeyHitAny(Input.OK);
            if (pressedStart != null) {
                Input.controllingPlayer = (PlayerIndex)pressedStart;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Must run inside an open sprite batch. Centres AND/OR with its bottom 11 pixels above the
        /// title's bottom, places the two title words 50 pixels either side of it, and puts the
        /// credit line near the right edge under the title.
        /// </summary>
        private void DrawTitle( Color c ) {
            SpriteBatch spriteBatch = Graphics.spriteBatch;
            SpriteFont titleFont = Graphics.fonts[4];
            SpriteFont smallTitleFont = Graphics.fonts[3];
            SpriteFont smallFont = Graphics.fonts[2];
            Rectangle screen = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            Vector2 biggerSize = titleFont.MeasureString("BIGGER");
            Vector2 andOrSize = smallTitleFont.MeasureString("AND/OR");
            Vector2 betterSize = titleFont.MeasureString("BETTER");
            Vector2 loc;


            loc = new Vector2(screen.Center.X - andOrSize.X / 2, screen.Top + biggerSize.Y - andOrSize.Y - 11);
            spriteBatch.DrawString(smallTitleFont, "AND/OR", loc, c);
            loc = new Vector2(loc.X - 50 - biggerSize.X, screen.Top);
            spriteBatch.DrawString(titleFont, "BIGGER", loc, c);
            loc = new Vector2(screen.Center.X + andOrSize.X / 2 + 50, screen.Top);
            spriteBatch.DrawString(titleFont, "BETTER", loc, c);
                loc = new Vector2(screen.Right - 216, screen.Top + betterSize.Y - 20);
            spriteBatch.DrawString(smallFont, "By Jordan Vale", loc, c);
        }

        public override void Draw(GameTime gameTime) {
            Graphics.graphics.GraphicsDevice.Clear(Color.Snow);
            SpriteBatch spriteBatch = Graphics.spriteBatch;
            SpriteFont menuFont = Graphics.fonts[3];
            Rectangle screen = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            // States 0 and 1 replace the menu; state 2 already shows the menu while the selector
            // is open.
            if (fadeState == 0) {
                // fadeIn / FADE_TIME divides as float because FADE_TIME is a float, giving 0..1;
                // e.g. 1500 ms makes 0.5.
                Graphics.DrawBG(Graphics.bg, new Color(Color.Snow, fadeIn / FADE_TIME));
                // Begin comes after DrawBG because DrawBG opens and closes the same sprite batch
                // itself.
                spriteBatch.Begin();
                Color c = new Color(Color.Black, fadeIn / FADE_TIME);
                DrawTitle(c);
            } else if (fadeState == 1) {
                Graphics.DrawBG(Graphics.bg, Color.Snow);
                spriteBatch.Begin();
                DrawTitle(Color.Black);
                Color c = new Color(Color.Black, fadeIn / FADE_TIME);
                Vector2 message = menuFont.MeasureString("Press A, please.");
                message.X = (screen.Width / 2) - (message.X / 2) + screen.Left;
                // Places the prompt at 400 plus one and a half line heights.
                message.Y = 400 + message.Y * 1.5f;
                spriteBatch.DrawString(menuFont, "Press A, please.", message, c);
            } else {
                Graphics.DrawBG(Graphics.bg, Color.Snow);
                spriteBatch.Begin();
                DrawTitle(Color.Black);
                // Lays the items out bottom-up, with item i sitting (menu.Length - i) line heights
                // above the bottom. For example, with height 40 and bottom 684, Quit is at 644 and
                // Get to Work at 484.
                for (int i = menu.Length - 1; i >= 0; i--) {
                    Vector2 loc = menuFont.MeasureString(menu[i]);
                    loc.X = (screen.Width / 2) - (loc.X / 2) + screen.Left;
                    loc.Y = screen.Bottom - loc.Y * (menu.Length - i);
                    spriteBatch.DrawString(menuFont, menu[i], loc, (selected == i) ? Color.SteelBlue : Color.Black);
                }
            }
            spriteBatch.End();
        }

    }
}
