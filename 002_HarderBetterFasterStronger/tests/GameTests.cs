/*
 * Drives part 002's menu and options screen as a player would: each test opens its own Harness,
 * taps pad buttons through it, and checks the screen it lands on, the static game state or the
 * files in the harness's save storage. Read together, the taps give the main menu's order from its
 * first item: Down reaches the handbook and then Employees of the Month, while Up wraps round to
 * Quit and then Options. The options items are indexed 0 music volume, 1 sound volume, 2
 * thumbstick sensitivity, 3 Reset Settings, 4 Reset High Scores and 5 the last item, which leaves
 * the screen.
 */
using System.IO;
using Harder__Better__Faster__Stronger_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the player does on part 002's own screens, then the options rules.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Sounds keeps its volumes in static fields that outlive a test, and xUnit builds a new
        /// instance for each test, so this sets them back to full (1) before every test; the
        /// options tests count their steps down from 10.
        /// </summary>
        public GameTests()
        {
            Sounds.musicVolume = 1;
            Sounds.soundVolume = 1;
        }

        /// <summary>
        /// AudioCategory has no getter, so this reads the value last passed to SetVolume from its
        /// volume field by name. That shows what actually reached the audio category, not only what
        /// Sounds holds.
        /// </summary>
        private static float Volume(AudioCategory category)
        {
            return Harness.Get<float>(category, "volume");
        }

        private static OptionsScreen ToOptions(Harness h)
        {
            h.ToMenu();
            h.Tap(Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
            // Assert.IsType also returns the screen typed as OptionsScreen, so the tests can read
            // its private fields.
            return Assert.IsType<OptionsScreen>(h.Screen);
        }

        [Fact]
        public void Start_LoadsSavedScoresAndSettings_AndMenuWraps()
        {
            using (Harness h = new Harness())
            {
                // Both files are written before ToMenu so that the start-up load finds them.
                File.WriteAllLines(h.SaveFile("highscores.txt"), new[] { "5000\tBoss" });
                File.WriteAllLines(h.SaveFile("settings.txt"), new[] { "0.3", "0.4", "0.26" });
                h.ToMenu();
                Assert.Equal(new[] { 5000 }, Game1.HighScores);
                Assert.Equal(0.3f, Sounds.musicVolume);
                // Sound volume is checked on the category, which shows the loaded value was passed
                // on through SetVolume and not only stored.
                Assert.Equal(0.4f, Volume(Sounds.sndGrp));
                Assert.Equal(0.26f, Input.thumbstickSensitivity);

                // Up and then Down land back on the first item, which covers the wrap in both
                // directions; A there opens TitleScreen.
                h.Tap(Buttons.DPadUp, Buttons.DPadDown, Buttons.A);
                Assert.IsType<TitleScreen>(h.Screen);
            }
        }

        [Fact]
        public void Handbook_OpensAndBReturns()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                h.Tap(Buttons.DPadDown, Buttons.A);
                Assert.IsType<InfoScreen>(h.Screen);
                h.Tap(Buttons.B);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
        }

        [Fact]
        public void EmployeesOfTheMonth_UnlocksInTrial_ShowsTableWhenBought()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                h.Tap(Buttons.DPadDown, Buttons.DPadDown);
                // In trial mode A on this item only shows the Marketplace, which is caught from
                // what it prints, and the menu stays open.
                Assert.Contains("Marketplace", Harness.Printed(() => h.Tap(Buttons.A)));
                Assert.IsType<RealTitleScreen>(h.Screen);
                // Once the game counts as bought, the same item opens the high score table
                // instead.
                Guide.SimulateTrialMode = false;
                h.Tap(Buttons.A);
                Assert.IsType<HighScoreScreen>(h.Screen);
                h.Tap(Buttons.B);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
        }

        [Fact]
        public void GetToWork_PlaysPartOnesGame()
        {
            using (Harness h = new Harness())
            {
                MainGame game = h.StartGame();
                // Reads MainGame's private map number, which must still be 0 right after starting.
                Assert.Equal(0, Harness.Get<int>(game, "mapNum"));
            }
        }

        [Fact]
        public void QuitTheProgram_ClosesTheWindow()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                h.Tap(Buttons.DPadUp, Buttons.A);
                Assert.True(h.Exited);
            }
        }

        [Fact]
        public void Options_BackSavesSettings_ForTheNextStart()
        {
            string storage;
            using (Harness h = new Harness())
            {
                // The storage folder is kept so that a second harness can start from the files the
                // first one saved.
                storage = h.Storage;
                ToOptions(h);
                // Music volume 10 down to 7, kept with A.
                h.Tap(Buttons.A, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.A);
                // Up from Music Volume wraps to the last item, and A there leaves the screen and
                // saves.
                h.Tap(Buttons.DPadUp, Buttons.A);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
            // Set back to 1 between the runs, so the 0.7 below can only come from settings.txt.
            Sounds.musicVolume = 1;
            using (Harness h = new Harness("Tester", storage))
            {
                h.ToMenu();
                Assert.Equal(0.7f, Sounds.musicVolume);
                Assert.Equal(0.7f, Volume(Sounds.musicGrp));
            }
        }

        [Fact]
        public void Options_VolumesStayInRange_PreviewReachesCategory_BRestoresAndAKeeps()
        {
            using (Harness h = new Harness())
            {
                OptionsScreen options = ToOptions(h);
                // Right at 10 stays at 10, so the two Lefts give 8, and the category already hears
                // 0.8 while the value is still being edited.
                h.Tap(Buttons.A, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadLeft);
                Assert.Equal(8, Harness.Get<int>(options, "musicVolume"));
                Assert.Equal(0.8f, Volume(Sounds.musicGrp));
                // B cancels the edit: both the step count and the category go back to 10 and 1.
                h.Tap(Buttons.B);
                Assert.Equal(10, Harness.Get<int>(options, "musicVolume"));
                Assert.Equal(1f, Volume(Sounds.musicGrp));

                // Sound volume: eleven steps down stop at 0, and A keeps it.
                h.Tap(Buttons.DPadDown, Buttons.A);
                for (int i = 0; i < 11; i++)
                {
                    h.Tap(Buttons.DPadLeft);
                }
                Assert.Equal(0f, Volume(Sounds.sndGrp));
                h.Tap(Buttons.A);
                Assert.Equal(0f, Sounds.soundVolume);

                // Reset Settings brings back full volume and the middle sensitivity.
                h.Tap(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
                Assert.Equal(1f, Sounds.soundVolume);
                Assert.Equal(1f, Volume(Sounds.sndGrp));
                // The third argument compares the values to three decimal places.
                Assert.Equal(0.5f, Input.thumbstickSensitivity, 3);
            }
        }

        [Fact]
        public void Options_SensitivityReachesInput_AndChangesWhatTheStickCounts()
        {
            using (Harness h = new Harness())
            {
                OptionsScreen options = ToOptions(h);
                // Two Downs reach Thumbstick Sensitivity; two Rights and then A keep 0.34 there.
                h.Tap(Buttons.DPadDown, Buttons.DPadDown, Buttons.A, Buttons.DPadRight, Buttons.DPadRight, Buttons.A);
                Assert.Equal(0.34f, Input.thumbstickSensitivity, 3);

                // A lean of 0.4 now moves the cursor down from Thumbstick Sensitivity.
                GamePad.SetLeftThumbStick(PlayerIndex.One, new Vector2(0, -0.4f));
                // One Tick reads the lean, and the stick is centred again afterwards so that later
                // ticks see none.
                h.Tick();
                GamePad.SetLeftThumbStick(PlayerIndex.One, Vector2.Zero);
                // Index 3 is Reset Settings, one item below Thumbstick Sensitivity.
                Assert.Equal(3, Harness.Get<int>(options, "selected"));
            }
        }

        [Fact]
        public void Options_CursorSkipsResetHighScoresInTrial_WhichWorksWhenBought()
        {
            using (Harness h = new Harness())
            {
                OptionsScreen options = ToOptions(h);
                // In trial mode Up from Music Volume wraps to 5, and the next Up jumps over 4 to
                // 3; Down from 3 jumps back over 4 to 5.
                h.Tap(Buttons.DPadUp, Buttons.DPadUp);
                Assert.Equal(3, Harness.Get<int>(options, "selected"));
                h.Tap(Buttons.DPadDown);
                Assert.Equal(5, Harness.Get<int>(options, "selected"));

                Guide.SimulateTrialMode = false;
                // A score that Reset High Scores must replace, both in memory and in
                // highscores.txt.
                Game1.HighScores[0] = 1;
                h.Tap(Buttons.DPadUp, Buttons.A);
                Assert.Equal(2000, Game1.HighScores[0]);
                Assert.Contains("2000\tThe Boss", File.ReadAllLines(h.SaveFile("highscores.txt")));
            }
        }
    }
}
