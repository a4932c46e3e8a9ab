/*
 * Plays the game as a player would, through a Harness that builds Game1, ticks frames and taps
 * buttons on pad one. After each step the tests check which screen is current and read private
 * MainGame fields by reflection. They share static state such as the high-score table and trial
 * mode, which each Harness resets, and they run one at a time. Each harness gets its own storage
 * folder unless an existing one is passed in.
 */
using System.IO;
using System.Linq;
using Harder__Better__Faster__Stronger_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test for each thing the player does in part 001, driven through Game1 and the pad.
    /// </summary>
    public class GameTests
    {
        [Fact]
        public void Start_LoadsSavedHighScores_AndMenuWraps()
        {
            using (Harness h = new Harness())
            {
                // The file is written before any device is chosen, yet the table changes only
                // after ToMenu, so loading happens once the menu's storage choice is made; its two
                // lines replace all ten defaults.
                File.WriteAllLines(h.SaveFile("highscores.txt"), new[] { "5000\tBoss", "10\tTemp" });
                Assert.IsType<RealTitleScreen>(h.Screen);
                h.ToMenu();
                Assert.Equal(new[] { 5000, 10 }, Game1.HighScores);
                Assert.Equal(new[] { "Boss", "Temp" }, Game1.HighScoreNames);

                // Up from the first item wraps to Quit, Down from Quit back to Get to Work.
                h.Tap(Buttons.DPadUp, Buttons.DPadDown, Buttons.A);
                Assert.IsType<TitleScreen>(h.Screen);
                Assert.False(h.Exited);
            }
        }

        [Fact]
        public void Handbook_TurnsPages_AndBReturns()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                h.Tap(Buttons.DPadDown, Buttons.A);
                InfoScreen info = Assert.IsType<InfoScreen>(h.Screen);
                // Each A on Next turns one page, so two presses reach page 2.
                h.Tap(Buttons.A, Buttons.A);
                Assert.Equal(2, Harness.Get<int>(info, "page"));
                // On the last page the cursor moved to Previous.
                h.Tap(Buttons.A);
                Assert.Equal(1, Harness.Get<int>(info, "page"));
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
                Assert.Equal("Unlock Full Game", Harness.Get<string[]>(h.Screen, "menu")[2]);
                // In trial mode, A on the third item opens the marketplace and leaves the title
                // screen current.
                Assert.Contains("Marketplace", Harness.Printed(() => h.Tap(Buttons.A)));
                Assert.IsType<RealTitleScreen>(h.Screen);

                // Each Harness switches trial mode back on, so this lasts only until the next one;
                // with the full game, the same item opens the table.
                Guide.SimulateTrialMode = false;
                h.Tap(Buttons.A);
                Assert.IsType<HighScoreScreen>(h.Screen);
                h.Tap(Buttons.A);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
            // A blank gamertag is what these tests use for a player who is not signed in; that
            // player is told they cannot purchase.
            using (Harness h = new Harness(" "))
            {
                h.ToMenu();
                h.Tap(Buttons.DPadDown, Buttons.DPadDown);
                Assert.Contains("Signed In Player Cannot Purchase", Harness.Printed(() => h.Tap(Buttons.A)));
            }
        }

        [Fact]
        public void GetToWork_FlashesTitleWords_ThenStartsMapZero()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                h.Tap(Buttons.A);
                Assert.IsType<TitleScreen>(h.Screen);
                // Seventy frames are enough for the title words to run and hand over to the first
                // map.
                h.Tick(70);
                MainGame game = Assert.IsType<MainGame>(h.Screen);
                Assert.Equal(0, Harness.Get<int>(game, "mapNum"));
            }
        }

        [Fact]
        public void Play_SolvingAMap_ScoresAndMovesOn()
        {
            using (Harness h = new Harness())
            {
                MainGame game = h.StartGame();
                // Map 0 puts the worker at (1, 1), the box at (3, 1) and the target at (5, 1): one
                // step and then two pushes solve it.
                h.Tap(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
                int msLeft = Harness.Get<int>(game, "msLeft");
                Assert.True(msLeft < 25000);
                Assert.Equal(1, Harness.Get<int>(game, "mapNum"));
                Assert.Equal(4, Harness.Get<int>(game, "quota"));
                // The score is 100 plus 10 per whole second left: with 24500 ms left, 24500 / 1000
                // is 24, giving 340. Because msLeft is read after the solve, the bonus must come
                // from the time still left.
                Assert.Equal(100 + msLeft / 1000 * 10, Harness.Get<int>(game, "score"));
            }
        }

        [Fact]
        public void Pause_StopsTheTimer_UntilStartAgain()
        {
            using (Harness h = new Harness())
            {
                MainGame game = h.StartGame();
                h.Tap(Buttons.Start);
                // msLeft is read after the tap's two frames, when the pause is already on, so 30
                // more frames must leave it unchanged.
                int msLeft = Harness.Get<int>(game, "msLeft");
                h.Tick(30);
                Assert.True(Harness.Get<bool>(game, "paused"));
                Assert.Equal(msLeft, Harness.Get<int>(game, "msLeft"));
                h.Tap(Buttons.Start);
                Assert.False(Harness.Get<bool>(game, "paused"));
                Assert.True(Harness.Get<int>(game, "msLeft") < msLeft);
            }
        }

        [Fact]
        public void QuitAGame_NoKeepsPlaying_YesReturnsToTitle()
        {
            using (Harness h = new Harness())
            {
                MainGame game = h.StartGame();
                h.Tap(Buttons.Back);
                Assert.True(Harness.Get<bool>(game, "quitting"));
                // A on the quit prompt's starting choice keeps playing and clears the prompt.
                h.Tap(Buttons.A);
                Assert.Same(game, h.Screen);
                Assert.False(Harness.Get<bool>(game, "quitting"));

                // Right, Left and Right again move the choice both ways before landing on Yes,
                // which A confirms.
                h.Tap(Buttons.Back, Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
        }

        [Fact]
        public void GameOver_EntersAndSavesTheScore_ForTheNextStart()
        {
            string storage;
            using (Harness h = new Harness())
            {
                storage = h.Storage;
                MainGame game = h.StartGame();
                h.Tap(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
                int score = Harness.Get<int>(game, "score");
                // With 1 ms left, the next frame runs the clock out.
                Harness.Set(game, "msLeft", 1);
                h.Tick();
                Assert.IsType<GameOverScreen>(h.Screen);
                // About 340 points beats only the 200 at the bottom, so the new score takes index
                // 9.
                Assert.Equal(score, Game1.HighScores[9]);
                Assert.Equal("Tester", Game1.HighScoreNames[9]);
                h.Tap(Buttons.A);
                Assert.IsType<RealTitleScreen>(h.Screen);
            }
            // This harness shares the first one's storage: its Game1 first resets the defaults,
            // and the saved table returns only after ToMenu.
            using (Harness h = new Harness("Tester", storage))
            {
                Assert.Equal("The Coffee Machine", Game1.HighScoreNames[9]);
                h.ToMenu();
                Assert.Equal("Tester", Game1.HighScoreNames[9]);
            }
        }

        [Fact]
        public void TrialLimit_AtTheFourthLevel_ShowsMarketplaceAndEndsTheGame()
        {
            using (Harness h = new Harness())
            {
                MainGame game = h.StartGame();
                // At craziness 4 the trial stops: the marketplace shows on the next frame with the
                // game paused, and one frame later the game ends.
                Harness.Set(game, "craziness", 4);
                Assert.Contains("Marketplace", Harness.Printed(() => h.Tick()));
                Assert.True(Harness.Get<bool>(game, "paused"));
                h.Tick();
                Assert.IsType<GameOverScreen>(h.Screen);
            }
        }

        [Fact]
        public void QuitTheProgram_ClosesTheWindow()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                // Up from the first item wraps to Quit.
                h.Tap(Buttons.DPadUp, Buttons.A);
                Assert.True(h.Exited);
            }
        }
    }
}
