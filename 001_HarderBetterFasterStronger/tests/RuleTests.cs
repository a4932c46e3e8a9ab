/*
 * Checks the game rules by putting a fresh MainGame for a chosen map straight onto the screen,
 * skipping the menu. It then taps buttons or sets private fields by reflection, and reads the
 * worker, boxes, map, timer and score back. Without ToMenu no storage device is chosen, so only
 * the high-score test, which calls ToMenu first, saves anything.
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
    /// The rules the jobs rest on: pushing, winning, craziness, rotation, the high-score table and
    /// the trial limit.
    /// </summary>
    public class RuleTests
    {
        private static MainGame Play(Harness h, int map)
        {
            // Building MainGame directly skips the title words; setting Harness.Screen makes it
            // current for the next frame.
            MainGame game = new MainGame(map);
            h.Screen = game;
            return game;
        }

        private static Vector2 Worker(MainGame game)
        {
            return Harness.Get<Vector2>(game, "workerPos");
        }

        private static Vector2[] Boxes(MainGame game)
        {
            return Harness.Get<Vector2[]>(game, "boxes");
        }

        [Fact]
        public void Pushes_AreBlockedByWallsAndOtherBoxes()
        {
            using (Harness h = new Harness())
            {
                // Map 0: a wall above the worker.
                MainGame game = Play(h, 0);
                h.Tap(Buttons.DPadUp);
                // Map 0's worker starts at (1, 1) and the tile above is border wall, so Up leaves
                // it there.
                Assert.Equal(new Vector2(1, 1), Worker(game));

                // Map 8: the box left of the worker goes onto its target, then not into the wall.
                game = Play(h, 8);
                // Map 8 starts the worker at (3, 3), with a box at (2, 3) and a target at (1, 3).
                h.Tap(Buttons.DPadLeft);
                Assert.Equal(new Vector2(2, 3), Worker(game));
                Assert.Contains(new Vector2(1, 3), Boxes(game));
                // This Left would push the box into the wall at (0, 3), so neither the box nor the
                // worker moves.
                h.Tap(Buttons.DPadLeft);
                Assert.Equal(new Vector2(2, 3), Worker(game));
                Assert.Contains(new Vector2(1, 3), Boxes(game));

                // Map 6: two boxes side by side; the first cannot be pushed into the second.
                game = Play(h, 6);
                // Map 6 starts the worker at (1, 1) with boxes at (2, 2) and (3, 2): Down reaches
                // (1, 2), and Right meets a box whose next tile holds the other box.
                h.Tap(Buttons.DPadDown, Buttons.DPadRight);
                Assert.Equal(new Vector2(1, 2), Worker(game));
                Assert.Equal(Game1.boxLayouts[6], Boxes(game));
            }
        }

        [Fact]
        public void EmptiedQuota_RaisesCraziness_RefillsQuotaAndTime()
        {
            using (Harness h = new Harness())
            {
                MainGame game = Play(h, 0);
                // Quota 1 makes this solve the last one of the level.
                Harness.Set(game, "quota", 1);
                h.Tap(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
                Assert.Equal(1, Harness.Get<int>(game, "craziness"));
                Assert.Equal(6, Harness.Get<int>(game, "quota"));
                // At craziness 1 the quota refills to 6 and the time limit grows by 30000 / 6 =
                // 5000, to 30000; msLeft may be a little under that after the tap's frames.
                Assert.Equal(25000 + 30000 / 6, Harness.Get<int>(game, "msLeftMax"));
                Assert.InRange(Harness.Get<int>(game, "msLeft"), 29900, 30000);
                Assert.Equal(1, Harness.Get<int>(game, "mapNum"));

                // From MAPS_GET_WEIRD on, the next map is random, never the apocalypse map.
                game = Play(h, 0);
                Harness.Set(game, "craziness", 2);
                h.Tap(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
                int map = Harness.Get<int>(game, "mapNum");
                // maps.Length - 2 is 10, so the random map lies between 1 and 10, leaving out map
                // 0 as well as map 11.
                Assert.InRange(map, 1, Game1.maps.Length - 2);

                // The final boss's quota leads to the apocalypse: its own map, 10 s and no end.
                game = Play(h, 0);
                // Craziness 9 with quota 1 makes this solve move up to level 10.
                Harness.Set(game, "craziness", 9);
                Harness.Set(game, "quota", 1);
                h.Tap(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
                Assert.Equal(10, Harness.Get<int>(game, "craziness"));
                Assert.Equal(999, Harness.Get<int>(game, "quota"));
                Assert.Equal(10000, Harness.Get<int>(game, "msLeftMax"));
                Assert.Equal(Game1.maps.Length - 1, Harness.Get<int>(game, "mapNum"));
            }
        }

        [Fact]
        public void Rotation_KeepsBoxesAndWorkerOnTheirTiles_AndRestartKeepsIt()
        {
            using (Harness h = new Harness())
            {
                MainGame game = Play(h, 9);
                // Map 9 is 10 columns by 7 rows. Down takes the worker from (1, 1) to (1, 2), and
                // Right pushes the box at (2, 2) to (3, 2), leaving the worker at (2, 2).
                h.Tap(Buttons.DPadDown, Buttons.DPadRight);
                // One quarter turn swaps the sizes to 10 rows by 7 columns.
                Harness.Call(game, "RotateNTimes", 1);
                int[,] map = Harness.Get<int[,]>(game, "map");
                Assert.Equal(10, map.GetLength(0));
                Assert.Equal(7, map.GetLength(1));
                // The worker at (2, 2) and the box it pushed to (3, 2) turn a quarter clockwise.
                Assert.Equal(new Vector2(4, 2), Worker(game));
                Assert.Contains(new Vector2(4, 3), Boxes(game));
                foreach (Vector2 v in Boxes(game).Concat(new[] { Worker(game) }))
                {
                    // Each moved piece must land on a floor tile, which shows that the grid and
                    // the pieces turn the same way.
                    Assert.Equal(0, map[(int)v.Y, (int)v.X]);
                }
                // The targets stay targets, and the corner tiles turn so that each corner still has its own.
                Assert.Equal(3, map.Cast<int>().Count(tile => tile == 7));
                Assert.Equal(new[] { 4, 6, 3, 5 }, new[] { map[0, 0], map[0, 6], map[9, 0], map[9, 6] });

                h.Tap(Buttons.Y);
                // After Y restarts, the map must equal a fresh map 9 turned once, with its pieces
                // back at their turned starting places.
                MainGame fresh = new MainGame(9);
                Harness.Call(fresh, "RotateNTimes", 1);
                Assert.Equal(Harness.Get<int[,]>(fresh, "map"), Harness.Get<int[,]>(game, "map"));
                Assert.Equal(Boxes(fresh), Boxes(game));
                Assert.Equal(Worker(fresh), Worker(game));
            }
        }

        [Fact]
        public void HighScores_InsertBelowTies_AndOnlyForASignedInPlayer()
        {
            using (Harness h = new Harness())
            {
                h.ToMenu();
                MainGame game = Play(h, 0);
                // 1600 ties the third entry, so the new score goes in below it at index 3; every
                // lower entry moves down one and the 200 falls off the end.
                Harness.Set(game, "score", 1600);
                Harness.Set(game, "msLeft", 1);
                h.Tick();
                Assert.Equal(new[] { 2000, 1800, 1600, 1600, 1400, 1200, 1000, 800, 600, 400 }, Game1.HighScores);
                Assert.Equal("Tester", Game1.HighScoreNames[3]);
                Assert.Equal("Team Leader", Game1.HighScoreNames[4]);
                // ToMenu chose a device, so the table is written as score-tab-name lines.
                Assert.Contains("1600\tTester", File.ReadAllLines(h.SaveFile("highscores.txt")));
            }
            using (Harness h = new Harness(" "))
            {
                h.ToMenu();
                MainGame game = Play(h, 0);
                // A player who is not signed in gets no entry even with a top score, and no file
                // is written.
                Harness.Set(game, "score", 5000);
                Harness.Set(game, "msLeft", 1);
                h.Tick();
                Assert.Equal(2000, Game1.HighScores[0]);
                Assert.False(File.Exists(h.SaveFile("highscores.txt")));
            }
        }

        [Fact]
        public void TrialLimit_NotInTheFullVersion_AndTellsTheUnsignedToBuy()
        {
            using (Harness h = new Harness())
            {
                Guide.SimulateTrialMode = false;
                MainGame game = Play(h, 0);
                // In the full game, level 4 does not stop play: two frames later the same game is
                // still running and not paused.
                Harness.Set(game, "craziness", 4);
                h.Tick(2);
                Assert.Same(game, h.Screen);
                Assert.False(Harness.Get<bool>(game, "paused"));
            }
            using (Harness h = new Harness(" "))
            {
                MainGame game = Play(h, 0);
                Harness.Set(game, "craziness", 4);
                // In trial mode, a player who is not signed in is told the trial is over, and the
                // game still ends on the next frame.
                Assert.Contains("Trial Over", Harness.Printed(() => h.Tick()));
                h.Tick();
                Assert.IsType<GameOverScreen>(h.Screen);
            }
        }

        [Fact]
        public void ThumbStick_CountsAsADirection_BeyondTheSensitivity()
        {
            using (Harness h = new Harness())
            {
                MainGame game = Play(h, 0);
                // 0.4 is below the 0.5 sensitivity the Harness sets, so it counts as no direction
                // and the worker stays.
                GamePad.SetLeftThumbStick(PlayerIndex.One, new Vector2(0.4f, 0));
                h.Tick();
                Assert.Equal(new Vector2(1, 1), Worker(game));
                GamePad.SetLeftThumbStick(PlayerIndex.One, Vector2.Zero);
                h.Tick();
                // 0.6 passes the sensitivity and counts as a new Right, moving the worker one
                // tile.
                GamePad.SetLeftThumbStick(PlayerIndex.One, new Vector2(0.6f, 0));
                h.Tick();
                Assert.Equal(new Vector2(2, 1), Worker(game));
                // Held, the stick moves only once.
                h.Tick(3);
                Assert.Equal(new Vector2(2, 1), Worker(game));
            }
        }
    }
}
