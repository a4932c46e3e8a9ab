/*
 * Turns the text maps into tile grids, box lists and start positions once per process, then runs
 * whichever GameState is current. Each frame reads the pads first, then lets the screen update and
 * replace itself, then draws it. Screens share the static maps, message lists, high-score table
 * and storage device through this class. The high-score table is two parallel arrays. They are
 * reset to ten defaults whenever a Game1 is built, and are read from or written to a tab-separated
 * file only while a connected device is set in sd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Harder__Better__Faster__Stronger_
{
    /// <summary>
    /// The program: runs the current screen each frame and holds what the screens share (maps,
    /// messages, high scores and the storage device). Partial so that part 002 can add its
    /// settings.
    /// </summary>
    partial class Game1 : Game
    {
        /// <summary>
        /// Name of the high-score file inside the game's container; LoadHighScores and
        /// SaveHighScores both use it, so a saved table is read back from the same place.
        /// </summary>
        private const string HIGH_SCORE_FILE = "highscores.txt";

        public static Random r = new Random();
        /// <summary>
        /// Storage device set from outside this class; while it is null or not connected,
        /// UseSaveFile skips every load and save.
        /// </summary>
        public static StorageDevice sd;

        /// <summary>
        /// maps, boxLayouts and startingPos are parallel arrays indexed by map number and filled by
        /// the static constructor. Grids are indexed [row, column], while the Vector2 positions
        /// hold the column in X and the row in Y.
        /// </summary>
        public static int[][,] maps;
        public static Vector2[][] boxLayouts;
        public static Vector2[] startingPos;

        public static string[] saneMsgs = new string[] { "Synergy!", "Think outside the box.", "Per my last memo...", "Let's circle back on that.", "Quarterly targets!", "Is it Friday yet?", "Your stapler has been reassigned." };
        public static string[] antsyMsgs = new string[] { "Faster.", "The quota is not optional.", "Who moved my boxes?", "Lunch is cancelled.", "Overtime is mandatory.", "The coffee machine is broken." };
        public static string[] crazyMsgs = new string[] { "THE BOXES KNOW", "PUSH PUSH PUSH", "I AM THE QUOTA", "THERE IS NO BREAK ROOM", "HARDER", "WHO IS PUSHING WHOM", "THE FLOOR IS A BOX" };

        /// <summary>
        /// HighScores and HighScoreNames are parallel: entry i of one belongs to entry i of the
        /// other, so any change must keep their lengths equal or SaveHighScores indexes past the
        /// names.
        /// </summary>
        public static int[] HighScores;
        public static string[] HighScoreNames;

        /// <summary>
        /// Each map in the usual box-pushing notation: # wall, . target, $ box, * box on a target,
        /// @ worker, + worker on a target. MainGame plays maps 0 to 10 in order at first; the last
        /// map is kept for the apocalypse.
        /// </summary>
        private static readonly string[][] mapRows = new string[][]
        {
            new string[]
            {
                "#######",
                "#@ $ .#",
                "#######"
            },
            new string[]
            {
                "#######",
                "#     #",
                "#@$ . #",
                "#     #",
                "#######"
            },
            new string[]
            {
                "########",
                "#      #",
                "#@$  . #",
                "#  $ . #",
                "#      #",
                "########"
            },
            new string[]
            {
                "#######",
                "#  .  #",
                "#  $  #",
                "#  @  #",
                "#######"
            },
            new string[]
            {
                "########",
                "#. #   #",
                "#  $ @ #",
                "#  #   #",
                "########"
            },
            new string[]
            {
                "#########",
                "#   #   #",
                "# $ # . #",
                "#   $   #",
                "# . #   #",
                "#@  #   #",
                "#########"
            },
            new string[]
            {
                "########",
                "#@     #",
                "# $$ # #",
                "#    # #",
                "# .. # #",
                "#      #",
                "########"
            },
            new string[]
            {
                "#########",
                "#.  #  .#",
                "#   #   #",
                "# $ @ $ #",
                "#       #",
                "#########"
            },
            new string[]
            {
                "#######",
                "#  .  #",
                "# #$# #",
                "#.$@$.#",
                "# # # #",
                "#     #",
                "#######"
            },
            new string[]
            {
                "##########",
                "#@       #",
                "# $    $ #",
                "#   #.   #",
                "#   #.$  #",
                "#     .  #",
                "##########"
            },
            new string[]
            {
                "#########",
                "#   .   #",
                "# $   $ #",
                "#.  @  .#",
                "# $   $ #",
                "#   .   #",
                "#########"
            },
            new string[]
            {
                "###########",
                "#         #",
                "#  $   $  #",
                "#    .    #",
                "#   .@.   #",
                "#    .    #",
                "#  $   $  #",
                "#         #",
                "###########"
            }
        };

        /// <summary>
        /// The Game1 built last; ExitGame closes this one.
        /// </summary>
        private static Game1 game;
        /// <summary>
        /// Replaced every frame by what the screen's own Update returns; internal so the tests can
        /// read and set it.
        /// </summary>
        internal GameState currentState;

        /// <summary>
        /// Runs before the first Game1 is built, so the maps exist before any screen asks for them;
        /// the array sizes follow mapRows, which holds twelve maps.
        /// </summary>
        static Game1()
        {
            maps = new int[mapRows.Length][,];
            boxLayouts = new Vector2[mapRows.Length][];
            startingPos = new Vector2[mapRows.Length];
            for (int i = 0; i < mapRows.Length; i++)
            {
                LoadMap(i, mapRows[i]);
            }
        }

        public Game1()
        {
            // Each new Game1 replaces the instance that ExitGame closes.
            game = this;
            Graphics.graphics = new GraphicsDeviceManager(this);
            Graphics.graphics.PreferredBackBufferWidth = 1280;
            Graphics.graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            // Restores the default table so a new Game1 does not start with scores left in the
            // statics by an earlier one in the same process; saved scores come back only through
            // LoadHighScores.
            ResetHighScores();
        }

        private static string TitleName
        {
            // The assembly name doubles as the storage container name, so saves land in a folder
            // named after the assembly.
            get { return typeof(Game1).Assembly.GetName().Name; }
        }

        protected override void LoadContent()
        {
            // Content is loaded before the first screen is created, so that screen can use fonts,
            // textures and sounds from its first frame.
            Graphics.LoadContent(Content);
            Sounds.LoadContent(Content);
            currentState = new RealTitleScreen();
        }

        protected override void Update(GameTime gameTime)
        {
            // Pads are read before the screen updates, so every IsKeyHit in this frame compares
            // against the state from one frame earlier.
            Input.Update();
            // The returned screen becomes current at once: it is drawn this frame, and its own
            // Update first runs next frame.
            currentState = currentState.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            currentState.Draw(gameTime);
            base.Draw(gameTime);
        }

        public static void ExitGame()
        {
            game.Exit();
        }

        /// <summary>
        /// Tiles as MainGame reads them: 0 floor, 7 target, the map's four corners 3 to 6, other
        /// outer walls 1 and inner walls 2.
        /// </summary>
        private static void LoadMap(int num, string[] rows)
        {
            // Width comes from the first row, so every row must be at least that long; a shorter
            // row throws IndexOutOfRangeException, and extra characters are ignored.
            int height = rows.Length;
            int width = rows[0].Length;
            int[,] map = new int[height, width];
            List<Vector2> boxes = new List<Vector2>();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    char c = rows[y][x];
                    if (c == '#')
                    {
                        // In map 0 (3 rows, 7 columns), the # at row 0, column 0 becomes 4, at (0,
                        // 6) 6, at (2, 0) 3 and at (2, 6) 5. The rest of that border becomes 1,
                        // and a # away from the border would be 2.
                        bool top = y == 0, bottom = y == height - 1, left = x == 0, right = x == width - 1;
                        map[y, x] = top && left ? 4 : top && right ? 6 : bottom && left ? 3 : bottom && right ? 5 :
                            top || bottom || left || right ? 1 : 2;
                    }
                    else if (c == '.' || c == '*' || c == '+')
                    {
                        // A box or worker standing on a target still records the target tile;
                        // boxes and the worker are not stored in the grid, whose other tiles stay
                        // 0.
                        map[y, x] = 7;
                    }
                    if (c == '$' || c == '*')
                    {
                        // Stored as (column, row): map 0's box is at (3, 1).
                        boxes.Add(new Vector2(x, y));
                    }
                    if (c == '@' || c == '+')
                    {
                        // If a map had more than one worker mark, the last one read would win.
                        startingPos[num] = new Vector2(x, y);
                    }
                }
            }
            maps[num] = map;
            boxLayouts[num] = boxes.ToArray();
        }

        public static void ResetHighScores()
        {
            // Ten entries, highest first; these stay in place when there is no save file, since
            // LoadHighScores replaces the arrays only when the file exists.
            HighScores = new int[] { 2000, 1800, 1600, 1400, 1200, 1000, 800, 600, 400, 200 };
            HighScoreNames = new string[] { "The Boss", "Vice President", "Regional Manager", "Team Leader", "Accountant", "Receptionist", "Janitor", "Intern", "Temp", "The Coffee Machine" };
        }

        public static void LoadHighScores()
        {
            UseSaveFile(HIGH_SCORE_FILE, file =>
            {
                if (File.Exists(file))
                {
                    string[][] rows = File.ReadAllLines(file).Select(line => line.Split('\t')).ToArray();
                    HighScores = rows.Select(row => int.Parse(row[0])).ToArray();
                    HighScoreNames = rows.Select(row => row[1]).ToArray();
                }
            });
        }

        public static void SaveHighScores()
        {
            // Writes one score-tab-name line per entry, the form LoadHighScores reads, replacing
            // any earlier file.
            UseSaveFile(HIGH_SCORE_FILE, file =>
                File.WriteAllLines(file, HighScores.Select((score, i) => score + "\t" + HighScoreNames[i])));
        }

        /// <summary>
        /// Hands on the path of a file in this game's container, only when a connected device was
        /// chosen.
        /// </summary>
        internal static void UseSaveFile(string name, Action<string> use)
        {
            // Without a connected device the callback is not called, so a load keeps the current
            // table and a save is dropped silently.
            if (sd == null || !sd.IsConnected)
            {
                return;
            }
            using (StorageContainer container = sd.OpenContainer(TitleName))
            {
                // The container is open only while the callback runs and is disposed right after
                // it, so the callback must finish its file work before returning.
                use(Path.Combine(container.Path, name));
            }
        }
    }
}
