/*
 * Runs the options menu, where the player moves a cursor over six entries. Three entries open a
 * tweak mode for music volume, sound volume or thumbstick sensitivity, and the others reset
 * settings, reset high scores or leave. Update dispatches on the mode field: chooseMode handles
 * the list, and each tweak method changes a 0 to 10 working integer with left and right. OK
 * commits that integer to the shared Sounds or Input value, and Cancel reloads it from there.
 * Volume changes are heard at once through the group's SetVolume, and Cancel restores the stored
 * level.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace Harder__Better__Faster__Stronger_
{
    class OptionsScreen : GameState
    {

        #region Fields

        /// <summary>
        /// The trailing spaces on the first three labels separate them from the number Draw
        /// appends. Entry 4 is rewritten on every Update depending on trial mode.
        /// </summary>
        string[] menu = new string[] { "Music Volume   ", "Sound Volume   ", "Thumbstick Sensitivity   ", "Reset Settings", "Reset High Scores", "Back" };
        const int CHOOSE = 0;
        const int TWEAK_MUSIC = 1;
        const int TWEAK_SOUND = 2;
        const int TWEAK_SENSITIVITY = 3;

        /// <summary>
        /// These 0 to 10 working copies are seeded from the shared settings when the screen is
        /// constructed. They are written back only on OK or a reset.
        /// </summary>
        int musicVolume = VolumeFloatToInt(Sounds.musicVolume);
        int soundVolume = VolumeFloatToInt(Sounds.soundVolume);
        int thumbstickSensitivity = SensitivityFloatToInt(Input.thumbstickSensitivity);

        int selected;
        /// <summary>
        /// Holds CHOOSE or one of the three TWEAK values, and starts at CHOOSE because int fields
        /// default to 0.
        /// </summary>
        int mode;

        #endregion

        #region Calculational Crap

        //float 0 to 1 conversion

        public static float VolumeIntToFloat(int volume)
        {
            // Maps a 0 to 10 step to a 0 to 1 volume, e.g. 7 → 0.7.
            return (float)volume / 10;
        }

        public static int VolumeFloatToInt(float volume)
        {
            // Rounds rather than truncates, so a stored 0.7f, which is slightly off in binary,
            // still comes back as 7.
            return (int)Math.Round(volume * 10);
        }

        //sensitivity!

        public static float SensitivityIntToFloat(int sensitivity)
        {
            // A higher step gives a smaller float: 10 → 0.1, 5 → 0.5, 0 → 0.9.
            return 0.1f + (10 - sensitivity) * 0.08f;
        }

        public static int SensitivityFloatToInt(float sensitivity)
        {
            // Inverse of SensitivityIntToFloat: 0.5 gives (0.5 - 0.1) / 0.08 = 5, then 10 - 5 = 5.
            // The rounding absorbs float error in the division.
            return (10 - (int)Math.Round((sensitivity - 0.1f) / 0.08f));
        }

        #endregion

        public override GameState Update(GameTime gameTime)
        {
            // Refreshed each frame so the label follows the current trial state.
            menu[4] = Guide.IsTrialMode ? "Reset High Scores (Not Available In Trial)" : "Reset High Scores";

            switch (mode)
            {
                case CHOOSE:
                    return chooseMode();
                case TWEAK_MUSIC:
                    return tweakMusicMode();
                case TWEAK_SOUND:
                    return tweakSoundMode();
                case TWEAK_SENSITIVITY:
                    return tweakSensitivityMode();
                default:
                    return this;
            }
        }

        GameState tweakMusicMode()
        {
            if (Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                // OK stores the previewed level as the setting; the group already has it from the
                // left/right steps.
                Sounds.musicVolume = VolumeIntToFloat(musicVolume);

                mode = CHOOSE;
            }
            else if (Input.IsKeyHit(Input.Cancel))
            {
                // Cancel drops the preview by reloading the step from the stored volume and
                // setting the group back to that volume.
                musicVolume = VolumeFloatToInt(Sounds.musicVolume);
                Sounds.musicGrp.SetVolume(Sounds.musicVolume);
                Sounds.soundBank.GetCue("step").Play();

                mode = CHOOSE;
            }

            Buttons? mv = Input.GetMovementDirection();
            // Steps are clamped to 0..10, and each step goes to the music group straight away so
            // the player hears it while adjusting.
            if (mv == Input.Left && musicVolume > 0)
            {
                musicVolume--;
                Sounds.soundBank.GetCue("step").Play();
                Sounds.musicGrp.SetVolume(VolumeIntToFloat(musicVolume));
            }
            else if (mv == Input.Right && musicVolume < 10)
            {
                musicVolume++;
                Sounds.soundBank.GetCue("step").Play();
                Sounds.musicGrp.SetVolume(VolumeIntToFloat(musicVolume));
            }

            return this;
        }

        /// <summary>
        /// Same flow as tweakMusicMode, applied to the sound-effect group and Sounds.soundVolume.
        /// </summary>
        GameState tweakSoundMode()
        {
            if (Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                Sounds.soundVolume = VolumeIntToFloat(soundVolume);

                mode = CHOOSE;
            }
            else if (Input.IsKeyHit(Input.Cancel))
            {
                soundVolume = VolumeFloatToInt(Sounds.soundVolume);
                Sounds.sndGrp.SetVolume(Sounds.soundVolume);
                Sounds.soundBank.GetCue("step").Play();

                mode = CHOOSE;
            }

            Buttons? mv = Input.GetMovementDirection();
            if (mv == Input.Left && soundVolume > 0)
            {
                soundVolume--;
                Sounds.sndGrp.SetVolume(VolumeIntToFloat(soundVolume));
                Sounds.soundBank.GetCue("step").Play();
            }
            else if (mv == Input.Right && soundVolume < 10)
            {
                soundVolume++;
                Sounds.sndGrp.SetVolume(VolumeIntToFloat(soundVolume));
                Sounds.soundBank.GetCue("step").Play();
            }

            return this;
        }

        /// <summary>
        /// Sensitivity has no live effect while tweaking. Input.thumbstickSensitivity changes only
        /// on OK, and Cancel reloads the step from it.
        /// </summary>
        GameState tweakSensitivityMode()
        {
            if (Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();
                Input.thumbstickSensitivity = SensitivityIntToFloat(thumbstickSensitivity);

                mode = CHOOSE;
            }
            else if (Input.IsKeyHit(Input.Cancel))
            {
                Sounds.soundBank.GetCue("step").Play();
                thumbstickSensitivity = SensitivityFloatToInt(Input.thumbstickSensitivity);

                mode = CHOOSE;
            }

            Buttons? mv = Input.GetMovementDirection();
            if (mv == Input.Left && thumbstickSensitivity > 0)
            {
                thumbstickSensitivity--;
                Sounds.soundBank.GetCue("step").Play();
            }
            else if (mv == Input.Right && thumbstickSensitivity < 10)
            {
                thumbstickSensitivity++;
                Sounds.soundBank.GetCue("step").Play();
            }

            return this;
        }

        GameState chooseMode()
        {
            if (Input.IsKeyHit(Input.OK))
            {
                Sounds.soundBank.GetCue("bewm").Play();

                // Entries 0 to 2 only switch mode and return, so the cursor can't also move in
                // that frame.
                switch (selected)
                {
                    case 0:
                        mode = TWEAK_MUSIC;
                        return this;
                    case 1:
                        mode = TWEAK_SOUND;
                        return this;
                    case 2:
                        mode = TWEAK_SENSITIVITY;
                        return this;
                    case 3:
                        //reset
                        Sounds.musicVolume = 1;
                        Sounds.soundVolume = 1;
                        // Reset sets both volumes to full (step 10) and pushes them to the groups.
                        // It sets sensitivity to the middle step 5, which is 0.5. The working
                        // copies are reloaded from the stored values so Draw shows them.
                        musicVolume = VolumeFloatToInt(Sounds.musicVolume);
                        soundVolume = VolumeFloatToInt(Sounds.soundVolume);
                        Sounds.sndGrp.SetVolume(Sounds.soundVolume);
                        Sounds.musicGrp.SetVolume(Sounds.musicVolume);
                        Input.thumbstickSensitivity = SensitivityIntToFloat(5);
                        thumbstickSensitivity = SensitivityFloatToInt(Input.thumbstickSensitivity);
                        break;
                    case 4:
                        //reset high scores
                        Game1.ResetHighScores();
                        // Scores are cleared and then saved straight away, so the reset lasts
                        // beyond this session.
                        Game1.SaveHighScoresAndSettings();
                        break;
                    case 5:
                        //back to main menu
                        Game1.SaveHighScoresAndSettings();
                        // Settings changed on this screen are saved when leaving through Back; the
                        // high-score reset also saves.
                        return new RealTitleScreen();
                }
            }

            // Cursor movement runs on frames where OK didn't switch mode or leave, including right
            // after either reset.
            handleCursorMovement();
            return this;
        }

        void handleCursorMovement()
        {
            Buttons? mv = Input.GetMovementDirection();
            if (mv == Input.Up)
            {
                selected--;
                // Up wraps from the first entry to Back, and Down below wraps from Back to Music
                // Volume.
                if (selected < 0)
                {
                    selected = menu.Length - 1;
                }

                //skip the reset high scores option (can't save in trial)
                if (Guide.IsTrialMode && selected == 4)
                {
                    selected--; //no need to loop around the menu since this option is never at the top anyway
                }

                Sounds.soundBank.GetCue("ontarget").Play();
            }
            else if (mv == Input.Down)
            {
                selected++;
                if (selected >= menu.Length)
                {
                    selected = 0;
                }

                //skip the reset high scores option (can't save in trial)
                if (Guide.IsTrialMode && selected == 4)
                {
                    selected++; //no need to loop around the menu since this option is never at the bottom anyway
                }

                Sounds.soundBank.GetCue("ontarget").Play();
            }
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

            Vector2 pos = titleFont.MeasureString("OPTIONS");

            // Centres the title in the title-safe area at its top edge.
            pos.X = titleSafeArea.Width / 2 - pos.X / 2 + titleSafeArea.Left;
            pos.Y = titleSafeArea.Top;

            sb.DrawString(titleFont, "OPTIONS", pos, Color.Black);

            for (int i = 0; i < menu.Length; i++)
            {
                string str = menu[i];

                //information about value of settings included 
                if (i == 0)
                {
                    // Appends the current step, e.g. "Music Volume   7".
                    str += musicVolume;
                }
                else if (i == 1)
                {
                    str += soundVolume;
                }
                else if (i == 2)
                {
                    str += thumbstickSensitivity;
                }

                //adjustment indicators
                if (selected == i)
                {
                    if (mode == TWEAK_MUSIC || mode == TWEAK_SENSITIVITY || mode == TWEAK_SOUND)
                    {
                        // Brackets appear only on the selected entry and only in a tweak mode, to
                        // show that left and right now change its value.
                        str = "< " + str + " >";
                    }
                }

                Vector2 itemPos = GUIfont.MeasureString(str);
                itemPos.X = titleSafeArea.Width / 2 - itemPos.X / 2 + titleSafeArea.Left;
                // Rows start 160 pixels below the title's top and step by each string's measured
                // height. They stay evenly spaced only while that height is the same for every
                // entry.
                itemPos.Y = pos.Y + 160 + i * itemPos.Y;

                // The selected row is tinted steel blue in both choosing and tweak modes.
                sb.DrawString(GUIfont, str, itemPos, selected == i ? Color.SteelBlue : Color.Black);
            }

            sb.End();
        }
    }
}
