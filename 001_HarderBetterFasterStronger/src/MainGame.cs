/*
 * Runs one play session of a box-pushing puzzle on a tile grid. Each solved map lowers a quota,
 * and an emptied quota raises a craziness level that adds sounds, vibration, random map order,
 * rotated maps, screen distortion and drifting text. Update handles input, the countdown, win
 * checks and level changes, and hands control to pause or quit sub-screens kept in the same
 * object; it returns either itself or a new screen object. Draw renders the board into an
 * off-screen target, passes it back through an optional blur, then composites it over a background
 * with rotation, scaling, inversion or a tiled view, and draws the HUD last. ChangeMap reloads
 * per-instance copies of the map, boxes and worker, and any rotation is applied afterwards and
 * counted so a restart can replay it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

namespace Harder__Better__Faster__Stronger_
{
    /// <summary>
    /// Update returns this to stay active, or a new GameOverScreen or RealTitleScreen when the run
    /// ends.
    /// </summary>
    class MainGame : GameState
    {
        /// <summary>
        /// Tile grid indexed [row, column], that is [y, x]. Codes 0 and 7 are walkable and 7 marks
        /// a target. It can be the shared array from Game1.maps: this class never writes into it,
        /// and rotation builds a new array instead.
        /// </summary>
        int[,] map;
        /// <summary>
        /// Box cells as (x, y) grid coordinates. Pushes change these in place, which is why
        /// ChangeMap clones the layout array.
        /// </summary>
        Vector2[] boxes;
        Vector2 workerPos;

        /// <summary>
        /// Craziness levels in the order they are reached. Each emptied quota raises craziness by
        /// exactly one, so range checks such as &gt;= BLUR_BEGINS cover every later level.
        /// </summary>
        const int NORMAL = 0;
        const int MESSAGES_START = 1;
        const int MAPS_GET_WEIRD = 2;
        const int BLUR_BEGINS = 3;
        const int INVERSE_BEGINS = 4;
        const int FRACTAL = 5;
        const int SEIZURESCALE_BEGINS = 6;
        const int BRUTAL = 7;
        const int TV_SIGNAL = 8;
        const int FINAL_BOSS = 9;
        const int APOCALYPSE = 10;

        // gameplay stuff
        int quota;
        /// <summary>
        /// Quota given to the next workload; it also scales the points earned per solved map.
        /// </summary>
        int maxQuota;
        /// <summary>
        /// Countdown in milliseconds. The run ends as soon as it reaches zero or below.
        /// </summary>
        int msLeft;
        /// <summary>
        /// Value msLeft is reset to on each new workload; it only grows except at the final
        /// workload.
        /// </summary>
        int msLeftMax;
        int score;
        int mapNum;
        /// <summary>
        /// Current level from NORMAL to APOCALYPSE. It never passes APOCALYPSE because maps cannot
        /// be won there.
        /// </summary>
        int craziness;
        int highScore;
        /// <summary>
        /// TotalGameTime in milliseconds at the last Flicker call.
        /// </summary>
        double lastFlash;
        /// <summary>
        /// Toggled by Flicker; selects the inverse shader, an inverted background and white HUD
        /// text.
        /// </summary>
        bool inverse;
        /// <summary>
        /// Rotation in radians applied to the composited board.
        /// </summary>
        float rot;

        // tv stuff
        int rotationTimes = 0;
        bool blur = false;
        /// <summary>
        /// While set, Update and Draw go to the quit dialog instead of the game.
        /// </summary>
        bool quitting = false;
        /// <summary>
        /// Which quit option is highlighted: false means No.
        /// </summary>
        bool quittingSelectionYes = false;
        bool paused = false;

        /// <summary>
        /// Scale applied to the composited board, redrawn randomly each frame on some levels.
        /// </summary>
        float scale = 1f;

        /// <summary>
        /// Gamertag of the controlling player, or null, which disables high-score saving.
        /// </summary>
        string playerName;
        /// <summary>
        /// Cleared after each solved map and set again when the thumbstick is released, so a held
        /// direction does not carry into the new map.
        /// </summary>
        bool movementAllowed = true;

        /// <summary>
        /// Tone cue started on the TV_SIGNAL and APOCALYPSE levels; FINAL_BOSS and the exit paths
        /// stop it.
        /// </summary>
        Cue toneSnd;
        List<Hallucination> hs;
        /// <summary>
        /// Cap on live hallucinations, raised as craziness rises (see NextCrazyLevel).
        /// </summary>
        int maxHs;

        /// <summary>
        /// Set when the trial limit forces a pause. The pause handler then waits for the Guide to
        /// close and ends the run unless the game was bought. It also stops GameOver from opening
        /// the Marketplace a second time.
        /// </summary>
        bool letThemEatCake;

        /// <summary>
        /// m indexes Game1.maps, boxLayouts and startingPos together. A run starts with a quota of
        /// 5 maps in 25 seconds and takes the top table entry as the high score to beat.
        /// </summary>
        public MainGame(int m)
        {
            ChangeMap(m);
            maxQuota = 5;
            quota = maxQuota;
            msLeftMax = 25000;
            msLeft = msLeftMax;
            score = 0;
            highScore = Game1.HighScores[0];
            craziness = 0;
            hs = new List<Hallucination>();
            maxHs = 0;
            lastFlash=0;
            if (Gamer.SignedInGamers[Input.controllingPlayer] != null)
                playerName = Gamer.SignedInGamers[Input.controllingPlayer].Gamertag;
            else
                playerName = null;
        }

        /// <summary>
        /// Order of steps: sub-screens first, then movement, pause and quit checks, restart, timer,
        /// win check, trial gate, hallucinations and visual jitter.
        /// </summary>
        public override GameState Update(GameTime gameTime)
        {
            if (paused)
            {
                return HandlePauseScreen();
            }

            if (quitting)
            {
                return HandleQuitScreen();
            }

            // Movement runs before the pause and quit checks, so a step taken in the same frame as
            // the pause key still counts.
            HandleMovement();

            if (CheckForPause())
            {
                return this;
            }

            if (CheckForQuit())
            {
                return this;
            }

            // Restart reloads the same map and replays the same number of quarter turns, so the
            // layout matches what was on screen. The timer is not reset.
            if (Input.IsKeyHit(Input.Restart))
            {
                ChangeMap(mapNum);
                RotateNTimes(rotationTimes);
            }

            msLeft -= gameTime.ElapsedGameTime.Milliseconds;

            if (msLeft <= 0)
            {
                return GameOver();
            }

            // On APOCALYPSE a solved board is never counted, so that round can only end when the
            // timer runs out.
            if (craziness != APOCALYPSE && CheckForWin())
            {
                NextLevel();
            }

            // Trial gate. Pause makes the following frames run HandlePauseScreen, which decides
            // whether play continues.
            if (Guide.IsTrialMode && craziness == INVERSE_BEGINS)
            {
                letThemEatCake = true;
                Pause();

                if (Gamer.SignedInGamers[Input.controllingPlayer] != null)
                { // if signed in, let them purchase
                    Guide.ShowMarketplace(Input.controllingPlayer);
                }
                else
                { // if not, tell them to sign in silly
                    string [] message={"OK"};
                    Guide.BeginShowMessageBox(Input.controllingPlayer, "Trial Over", "To continue playing, please purchase the full version of Harder! Better! Faster! Stronger!", message, 0, MessageBoxIcon.None, null, null);
                }
                return this;
            }

            UpdateHallucinations();
            
            // weird rotation stuff
            if (craziness == FINAL_BOSS)
            {
                // Steady spin of 0.01 radians per Update call.
                rot += 0.01f;
            }
            else if (craziness == FRACTAL)
            {
                // Random walk: Next(-5, 6) gives -5..5, so each frame adds between -0.5 and 0.5
                // radians in steps of 0.1.
                rot += (float)(Game1.r.Next(-5, 6) / 10.0);
            }
            else
            {
                rot = 0;
            }

            // scale stuff
            if (craziness == BRUTAL)
            {
                // Next(-3, 4) / 10 gives a scale between 0.7 and 1.3; the two branches below give
                // 0.8..1.2 and 0.99..1.01.
                scale = 1f + (float)(Game1.r.Next(-3, 4)/10.0);
            }
            else if (craziness == FINAL_BOSS)
            {
                scale = 1f + (float)(Game1.r.Next(-2, 3) / 10.0);
            }
            else if (craziness == FRACTAL)
            {
                scale = 1f + (float)(Game1.r.Next(-1, 2) / 100.0);
            }
            else
            {
                scale = 1;
            }

            // blur and inverse flickering
            if (craziness >= BLUR_BEGINS && craziness != TV_SIGNAL && craziness!=APOCALYPSE)
            {
                if (gameTime.TotalGameTime.TotalMilliseconds > (lastFlash + 500))
                {
                    lastFlash = gameTime.TotalGameTime.TotalMilliseconds;
                    Flicker();
                }
            }

            return this;
        }

        /// <summary>
        /// Alternates blur on and off. Vibration strength while blurred is craziness / 10, e.g. 0.5
        /// at FRACTAL. In the unblurred phase BRUTAL and FINAL_BOSS keep a 0.5 rumble, and other
        /// levels stop it. Inverse toggles along with blur from INVERSE_BEGINS on.
        /// </summary>
        private void Flicker()
        {
            blur = !blur;
            if (blur)
                GamePad.SetVibration(Input.controllingPlayer, craziness / 10.0f, craziness / 10.0f);
            else if (craziness == BRUTAL || craziness == FINAL_BOSS)
                GamePad.SetVibration(Input.controllingPlayer, 0.5f, 0.5f);
            else
                GamePad.SetVibration(Input.controllingPlayer, 0, 0);
            if (craziness >= INVERSE_BEGINS)
            {
                inverse = !inverse;
            }
        }

        /// <summary>
        /// Updates every hallucination, drops the dead ones, then may add one new one if the list
        /// is under maxHs.
        /// </summary>
        private void UpdateHallucinations()
        {
            foreach (Hallucination h in hs)
                h.Update();
            hs.RemoveAll(h => h.Dead());
            if (hs.Count < maxHs)
            {
                // Next(n) == 5 hits one value out of n, so the spawn chance per frame is 1 in 25
                // on BRUTAL and 1 in 50 otherwise.
                if (Game1.r.Next(craziness==BRUTAL?25:50) == 5)
                    hs.Add(new Hallucination(craziness));
            }
        }

        /// <summary>
        /// Scoring comes first so it uses the time left on the map just solved. NextWorkload runs
        /// before NextMap so the raised craziness already decides how the next map is picked and
        /// rotated.
        /// </summary>
        private void NextLevel()
        {
            UpdateScore();

            quota--;
            if (quota == 0)
            {
                NextWorkload();
            }

            NextMap();
            movementAllowed = false;
        }

        /// <summary>
        /// Goes to the next map
        /// </summary>
        private void NextMap()
        {

            // The first two levels walk through the maps in order.
            if (craziness < MAPS_GET_WEIRD)
            {
                mapNum++;
            }
            else if (craziness == APOCALYPSE)
            {
                // The last map is kept for APOCALYPSE.
                mapNum = Game1.maps.Length - 1;
            }
            else
            {
                // From MAPS_GET_WEIRD on, picks randomly among all maps but the last, rerolling
                // until it differs from the current one.
                int nextMapNum = mapNum;
                while (nextMapNum == mapNum)
                {
                    nextMapNum = Game1.r.Next(Game1.maps.Length - 1);
                }
                mapNum = nextMapNum;
            }


            ChangeMap(mapNum);

            // Every level above NORMAL applies 0 to 3 random quarter turns, stored in
            // rotationTimes for restarts.
            if (craziness > NORMAL)
                RotateNTimes(Game1.r.Next(4));
        }

        /// <summary>
        /// Starts a new workload: bigger quota, more time, one more craziness level.
        /// </summary>
        private void NextWorkload()
        {
            if (craziness == FINAL_BOSS)
            {
                // The check runs before NextCrazyLevel, so these values belong to the APOCALYPSE
                // round: 10 seconds and a quota that cannot be met.
                maxQuota = 999;
                msLeftMax = 10000;
            }
            else
            {
                maxQuota++;
                // Integer step that shrinks as the quota grows. From the start values, maxQuota
                // becomes 6 and msLeftMax rises by 5000 to 30000.
                msLeftMax += 30000 / maxQuota;
                // Extra 30 seconds for the workload that starts BRUTAL.
                msLeftMax += (craziness == SEIZURESCALE_BEGINS) ? 30000 : 0;
            }
            quota = maxQuota;
            msLeft = msLeftMax;

            NextCrazyLevel();

            // Checked after the increment, so the level-up cue is skipped only when TV_SIGNAL
            // begins.
            if (craziness != TV_SIGNAL)
                Sounds.soundBank.GetCue("levelup").Play();
        }

        /// <summary>
        /// Raises craziness by one and plays that level's cues. After the final increment, maxHs
        /// equals the level number for levels 1 to 7, 0 on TV_SIGNAL and APOCALYPSE, and 50 on
        /// FINAL_BOSS.
        /// </summary>
        private void NextCrazyLevel()
        {
            craziness++;

            switch (craziness)
            {
                case MESSAGES_START:
                    Sounds.soundBank.GetCue("typing").Play();
                    Sounds.soundBank.GetCue("clock").Play();
                    Sounds.sirenGrp.SetVolume(0.25f);
                    break;
                case MAPS_GET_WEIRD:
                    Sounds.soundBank.GetCue("siren").Play();
                    break;
                case BLUR_BEGINS:
                    Sounds.soundBank.GetCue("computer").Play();
                    Sounds.sirenGrp.SetVolume(0.5f);
                    break;
                case INVERSE_BEGINS:
                    Sounds.soundBank.GetCue("electric_wrench").Play();
                    Sounds.sirenGrp.SetVolume(0.75f);
                    break;
                case FRACTAL:
                    Sounds.soundBank.GetCue("bell").Play();
                    break;
                case SEIZURESCALE_BEGINS:
                    Sounds.soundBank.GetCue("machinery").Play();
                    Sounds.sirenGrp.SetVolume(1f);
                    break;
                case BRUTAL:
                    Sounds.soundBank.GetCue("baby").Play();
                    break;
                // Switches to the tone: music paused, siren muted, flicker state, hallucinations
                // and rumble cleared. maxHs of -1 becomes 0 after the increment below.
                case TV_SIGNAL:
                    Sounds.musicCue.Pause();
                    toneSnd = Sounds.soundBank.GetCue("tvtone");
                    toneSnd.Play();
                    Sounds.sirenGrp.SetVolume(0);
                    inverse = false;
                    blur = false;
                    maxHs = -1;
                    hs.Clear();
                    GamePad.SetVibration(Input.controllingPlayer, 0f, 0f);
                    break;
                // Stops the tone cue that TV_SIGNAL created. Levels rise one at a time, so toneSnd
                // is set by then.
                case FINAL_BOSS:
                    Sounds.musicCue.Resume();
                    toneSnd.Stop(AudioStopOptions.AsAuthored);
                    Sounds.sirenGrp.SetVolume(1f);
                    maxHs = 49;
                    break;
                case APOCALYPSE:
                    Sounds.musicCue.Pause();
                    toneSnd = Sounds.soundBank.GetCue("tvtone");
                    toneSnd.Play();
                    Sounds.sirenGrp.SetVolume(0);
                    inverse = false;
                    blur = false;
                    maxHs = -1;
                    hs.Clear();
                    GamePad.SetVibration(Input.controllingPlayer, 0f, 0f);
                    break;
            }
            maxHs++;
        }

        /// <summary>
        /// Points per map are 100 * maxQuota / 5 plus 10 per whole second left. For example,
        /// maxQuota 5 with msLeft 12345 gives 100 + 12 * 10 = 220.
        /// </summary>
        private void UpdateScore()
        {
            score += 100 * maxQuota / 5 + (msLeft / 1000) * 10;
            if (score > highScore)
            {
                highScore = score;
            }
        }

        /// <summary>
        /// Stops all running audio and rumble, records the score, and returns the game-over screen.
        /// </summary>
        private GameState GameOver()
        {
            Sounds.sirenGrp.Stop(AudioStopOptions.AsAuthored);
            Sounds.soundBank.GetCue("bewm").Play();
            if (toneSnd != null)
                toneSnd.Stop(AudioStopOptions.AsAuthored);
            Sounds.musicCue.Stop(AudioStopOptions.AsAuthored);
            GamePad.SetVibration(Input.controllingPlayer, 0, 0);

            // Trial players who never reached the trial gate get the Marketplace, if signed in.
            if (Guide.IsTrialMode && !letThemEatCake)
            {
                if (Gamer.SignedInGamers[Input.controllingPlayer] != null)
                { // if signed in, let them purchase
                    Guide.ShowMarketplace(Input.controllingPlayer);
                }
            }

            UpdateHighScore();
            return new GameOverScreen();
        }

        /// <summary>
        /// Inserts the score above the first table entry it strictly beats, shifting lower entries
        /// down by one and dropping the last. Ties keep the older entry higher, and scores that
        /// beat nothing are not saved.
        /// </summary>
        private void UpdateHighScore()
        {
            if (playerName == null)
                return;
            for (int i = 0; i < Game1.HighScores.Length; i++)
            {
                if (Game1.HighScores[i] < score)
                {
                    for (int j = Game1.HighScores.Length - 1; j > i; j--)
                    {
                        Game1.HighScores[j] = Game1.HighScores[j - 1];
                        Game1.HighScoreNames[j] = Game1.HighScoreNames[j - 1];
                    }
                    Game1.HighScores[i] = score;
                    Game1.HighScoreNames[i] = playerName;
                    Game1.SaveHighScores();
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the quit dialog on the Quit key; true tells Update to stop processing this frame.
        /// </summary>
        private bool CheckForQuit()
        {
            if (Input.IsKeyHit(Input.Quit))
            {
                ShowQuitScreen();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every time the dialog opens, No is preselected.
        /// </summary>
        private void ShowQuitScreen()
        {
            quitting = true;
            quittingSelectionYes = false;
            GamePad.SetVibration(Input.controllingPlayer, 0, 0);
        }

        /// <summary>
        /// Pauses on the Pause key, a disconnected controller or an open Guide overlay.
        /// </summary>
        private bool CheckForPause()
        {
            if (Input.IsKeyHit(Input.Pause) || !GamePad.GetState(Input.controllingPlayer).IsConnected || 
                Guide.IsVisible)
            {
                Pause();
                return true;
            }

            return false;
        }

        private void Pause()
        {
            Sounds.soundBank.GetCue("ontarget").Play();
            paused = true;
            GamePad.SetVibration(Input.controllingPlayer, 0, 0);
        }

        /// <summary>
        /// When the trial gate caused the pause, it waits until the Guide closes, then ends the run
        /// if still in trial mode. Otherwise it clears the flag and resumes. Otherwise the Pause
        /// key resumes.
        /// </summary>
        private GameState HandlePauseScreen()
        {
            if (letThemEatCake)
            {
                if (Guide.IsVisible)
                    return this;
                paused = false;
                if (Guide.IsTrialMode)
                    return GameOver();
                letThemEatCake = false;
            }
            if (Input.IsKeyHit(Input.Pause))
            {
                paused = false;
                Sounds.soundBank.GetCue("ontarget").Play();
            }
            return this;
        }

        /// <summary>
        /// OK confirms: on Yes it stops the game audio and returns to the title screen, and on No
        /// it closes the dialog. Left or right then moves the highlight, but only toward the other
        /// option.
        /// </summary>
        private GameState HandleQuitScreen()
        {
            if (Input.IsKeyHit(Input.OK))
            {
                if (quittingSelectionYes)
                {
                    Sounds.soundBank.GetCue("bewm").Play();
                    Sounds.PlayMusic("titlemusic");
                    Sounds.sirenGrp.Stop(AudioStopOptions.AsAuthored);
                    if (toneSnd != null)
                        toneSnd.Stop(AudioStopOptions.AsAuthored);
                    return new RealTitleScreen();
                }
                quitting = false;
            }

            if ((Input.GetMovementDirection() == Input.Left && quittingSelectionYes) ||
                (Input.GetMovementDirection() == Input.Right && !quittingSelectionYes))
            {
                quittingSelectionYes = !quittingSelectionYes;
                Sounds.soundBank.GetCue("ontarget").Play();
            }

            return this;
        }

        /// <summary>
        /// Loads a map by index. The boxes are cloned so pushes never change the shared layout.
        /// </summary>
        private void ChangeMap(int newMap)
        {
            mapNum = newMap;
            map = Game1.maps[newMap];
            boxes = (Vector2[])Game1.boxLayouts[mapNum].Clone();
            workerPos = new Vector2(Game1.startingPos[mapNum].X, Game1.startingPos[mapNum].Y);
        }

        /// <summary>
        /// Records n so a restart can replay the same rotation.
        /// </summary>
        private void RotateNTimes(int n)
        {
            rotationTimes = n;
            for (int i = 0; i < rotationTimes; i++)
                RotateMap();
        }

        /// <summary>
        /// Rotates the grid one quarter turn clockwise: cell (row i, column j) moves to (row j,
        /// column rows - 1 - i). On a 3-row, 5-column map, the cell at x 4, y 0 ends up at x 2, y 4
        /// of the new 5-row, 3-column grid. Worker and boxes use the same formula with x = column
        /// and y = row.
        /// </summary>
        private void RotateMap()
        {
            int[,] newMap = new int[map.GetLength(1), map.GetLength(0)];

            // rotate the map
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int j = 0; j < map.GetLength(1); j++)
                {
                    int tile = map[i, j];
                    tile = RotateCornerTile(tile);
                    newMap[j, map.GetLength(0) - i - 1] = tile;
                }
            }

            // rotate the movables
            workerPos = new Vector2(map.GetLength(0) - workerPos.Y - 1, workerPos.X);
            boxes = (from box in boxes
                     select new Vector2(map.GetLength(0) - box.Y - 1,
                                     box.X)).ToArray();

            // Replaced last because the position formulas above still need the old row count.
            map = newMap;
        }

        /// <summary>
        /// Shifts tile codes 3, 4, 6 and 5 one step around that cycle per quarter turn, so four
        /// turns bring each back to its start. All other codes are unchanged.
        /// </summary>
        private int RotateCornerTile(int tile)
        {
            switch (tile)
            {
                case 3:
                    return 4;
                case 4:
                    return 6;
                case 5:
                    return 3;
                case 6:
                    return 5;
                default:
                    return tile;
            }
        }

        /// <summary>
        /// True only when every box sits on a target tile; a map with no boxes counts as solved.
        /// </summary>
        private bool CheckForWin()
        {
            foreach (Vector2 box in boxes)
            {
                if (!TargetAt(box.X, box.Y))
                {
                    return false;
                }
            }
            return true;
        }

        private bool TargetAt(float x, float y)
        {
            return map[(int)y, (int)x] == 7;
        }

        /// <summary>
        /// Steps the worker one cell if the target tile is walkable. If a box is there, it pushes
        /// the box one cell further. If that cell is a wall or holds another box, the worker's step
        /// is undone, so a push never moves two boxes.
        /// </summary>
        private void HandleMovement()
        {
            if (Input.ThumbStickReleased())
            {
                movementAllowed = true;
            }

            Vector2 moveVector = GetMovementVector(Input.GetMovementDirection());

            if (moveVector == Vector2.Zero)
            {
                return;
            }

            // Cleared by NextLevel until the stick is released.
            if (!movementAllowed)
            {
                return;
            }

            // handle player movement
            if (CanStep(workerPos.X + moveVector.X, workerPos.Y + moveVector.Y))
            {
                workerPos.X += moveVector.X;
                workerPos.Y += moveVector.Y;
                // Plays on every step, including one undone below when the push fails.
                Sounds.soundBank.GetCue("step").Play();
            }

            // handle box moving
            int boxNum = BoxAt(workerPos.X, workerPos.Y);
            if (boxNum >= 0) // we know the player moved into them boxez
            {
                float newX = boxes[boxNum].X + moveVector.X;
                float newY = boxes[boxNum].Y + moveVector.Y;

                if (CanStep(newX, newY) && BoxAt(newX, newY) < 0)
                {
                    Sounds.soundBank.GetCue("push").Play();
                    boxes[boxNum].X = newX;
                    boxes[boxNum].Y = newY;
                    if (TargetAt(newX, newY))
                    {
                        // The on-target cue is muted only on SEIZURESCALE_BEGINS.
                        if (craziness != SEIZURESCALE_BEGINS)
                        {
                            Sounds.soundBank.GetCue("ontarget").Play();
                        }
                    }
                }
                else
                { // moving the box was not possible, cancel player move
                    workerPos.X -= moveVector.X;
                    workerPos.Y -= moveVector.Y;
                }
            }
        }

        /// <summary>
        /// Screen-style vectors with y growing downward. Null or any other button gives
        /// Vector2.Zero, which HandleMovement treats as no move.
        /// </summary>
        private Vector2 GetMovementVector(Buttons? moveDir)
        {
            Vector2 moveVector = Vector2.Zero;

            if (moveDir == Input.Down)
            {
                moveVector.Y += 1;
            }
            else if (moveDir == Input.Up)
            {
                moveVector.Y -= 1;
            }
            else if (moveDir == Input.Left)
            {
                moveVector.X -= 1;
            }
            else if (moveDir == Input.Right)
            {
                moveVector.X += 1;
            }

            return moveVector;
        }

        /// <summary>
        /// Exact comparison works because positions only change by whole steps of 1. Returns the
        /// first matching index or -1.
        /// </summary>
        private int BoxAt(float x, float y)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                if (boxes[i].X == x && boxes[i].Y == y)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Looks at the tile only; callers check boxes separately with BoxAt.
        /// </summary>
        private bool CanStep(float x, float y)
        {
            int tile = map[(int)y, (int)x];
            return tile == 0 || tile == 7;
        }

        /// <summary>
        /// The paused and quit screens replace the game image completely.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (paused)
            {
                DrawPauseScreen();
                return;
            }

            if (quitting)
            {
                DrawQuitScreen();
                return;
            }

            SpriteBatch spriteBatch = Graphics.spriteBatch;
            GraphicsDevice dev = Graphics.graphics.GraphicsDevice;
            // Centers the grid of 64-pixel tiles on point (640, 360): a 10-column map gives 640 -
            // 320 = 320.
            int mapOffsetX = 640 - (map.GetLength(1) * 64 / 2);
            int mapOffsetY = 360 - (map.GetLength(0) * 64 / 2);

            if (craziness == SEIZURESCALE_BEGINS || craziness == BRUTAL || craziness == FINAL_BOSS)
            {
                // Next(32) - 32 gives -32..-1, so the board shakes up and left from its centered
                // spot.
                mapOffsetX += Game1.r.Next(32) - 32;
                mapOffsetY += Game1.r.Next(32) - 32;
            }

            Color bg = BgColor();
            bg = inverse ? Inverse(bg) : bg;

            // draw normal stuff to the offscreen buffer
            dev.SetRenderTarget(0, Graphics.OffScreen);
            dev.Clear(new Color(0, 0, 0, 0));
            spriteBatch.Begin();

            DrawMap(mapOffsetX, mapOffsetY);

            // draw boxes
            foreach (Vector2 box in boxes)
            {
                spriteBatch.Draw(Graphics.boxGfx, new Vector2(box.X * 64 + mapOffsetX, box.Y * 64 + mapOffsetY), Color.White);
            }

            if (craziness != APOCALYPSE)
            { // draw single worker
                spriteBatch.Draw(Graphics.workerGfx, new Vector2(workerPos.X * 64 + mapOffsetX, workerPos.Y * 64 + mapOffsetY), Color.White);
            }
            else
            { // spam those motherfuckers
                // APOCALYPSE draws a worker on every tile-0 cell other than the worker's own cell.
                for (int y = 0; y < map.GetLength(0); y++)
                {
                    for (int x = 0; x < map.GetLength(1); x++)
                    {
                        if (map[y, x] == 0)
                        {
                            if ((int)workerPos.X != x || (int)workerPos.Y != y)
                            {
                                spriteBatch.Draw(Graphics.workerGfx, new Vector2(x * 64 + mapOffsetX, y * 64 + mapOffsetY), Color.White);
                            }
                        }
                    }
                }
            }

            foreach (Hallucination h in hs)
                spriteBatch.DrawString(h.font, h.str, h.pos, new Color(70, 130, 180, h.alpha));

            spriteBatch.End();

            // draw the offscreen buffer to the screen, with effects
            dev.SetRenderTarget(0, null);

            Texture2D sourceTexture = Graphics.OffScreen.GetTexture();

            dev.SetRenderTarget(0, Graphics.OffScreen);

            // Immediate sort mode makes the effect pass begun next apply to the sprite drawn
            // inside it, and blend mode None copies the pixels, alpha included, instead of mixing
            // them.
            spriteBatch.Begin(SpriteBlendMode.None,SpriteSortMode.Immediate, SaveStateMode.None);
            if (blur)
            {
                EffectOn(Graphics.Blur);
            }

            spriteBatch.Draw(sourceTexture, Vector2.Zero, Color.White);

            if (blur)
            {
                EffectOff(Graphics.Blur);
            }
            spriteBatch.End();

            dev.SetRenderTarget(0, null);

            // The color-bar background replaces the normal one from TV_SIGNAL on.
            Graphics.DrawBG(craziness<TV_SIGNAL?Graphics.bg:Graphics.ColorBars, bg);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend,SpriteSortMode.Immediate, SaveStateMode.None);

            // Eight half-size copies meet at the screen center, one for each texture corner used
            // as origin, each drawn at rot and at rot + pi/4. The full-size board goes on top.
            if (craziness == FRACTAL)
            {
                Texture2D t = Graphics.OffScreen.GetTexture();
                Vector2 pos = new Vector2(640, 360);
                spriteBatch.Draw(t, pos, null, Color.White, rot + (float)(Math.PI / 4), new Vector2(t.Width, t.Height), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot, new Vector2(t.Width, t.Height), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot + (float)(Math.PI / 4), new Vector2(0, t.Height), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot, new Vector2(0, t.Height), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot + (float)(Math.PI / 4), new Vector2(0, 0), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot + (float)(Math.PI / 4), new Vector2(t.Width, 0), 0.5f, SpriteEffects.None, 0f);
                spriteBatch.Draw(t, pos, null, Color.White, rot, new Vector2(t.Width, 0), 0.5f, SpriteEffects.None, 0f);
                if (inverse)
                    EffectOn(Graphics.Inverse);
                spriteBatch.Draw(t, new Vector2(512, 384), null, Color.White, 0f, new Vector2(512, 384), scale, SpriteEffects.None, 0f);
                if (inverse)
                    EffectOff(Graphics.Inverse);
            }
            else
            {
                if (inverse)
                    EffectOn(Graphics.Inverse);
                // Rotates and scales about texture point (512, 384), drawn at that same screen
                // point, so that point stays fixed.
                spriteBatch.Draw(Graphics.OffScreen.GetTexture(), new Vector2(512, 384), null, Color.White, rot,
                    new Vector2(512, 384), scale, SpriteEffects.None, 0f);
                if (inverse)
                    EffectOff(Graphics.Inverse);
            }
            spriteBatch.End();

            // HUD drawn last, without effects, rotation or scaling.
            spriteBatch.Begin();
            DrawGUI();
            spriteBatch.End();
        }

        private void DrawQuitScreen()
        {
            SpriteBatch spriteBatch = Graphics.spriteBatch;
            GraphicsDevice dev = Graphics.graphics.GraphicsDevice;

            dev.Clear(Color.Black);

            SpriteFont bigFont = Graphics.fonts[3];
            SpriteFont smallFont = Graphics.fonts[2];
            Rectangle titleSafe = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            spriteBatch.Begin();

            // Centers the prompt on the title-safe area using its measured size.
            Vector2 pos = bigFont.MeasureString("Quit?");
            pos.X = (titleSafe.Width / 2 + titleSafe.Left) + (pos.X / 2);
            pos.Y = (titleSafe.Height / 2 + titleSafe.Top) - (pos.Y * 2);

            spriteBatch.DrawString(bigFont, "Quit?", pos, Color.White);

            pos.X -= 64;
            pos.Y += 64;

            // The selected option is drawn in SteelBlue and the other in white.
            spriteBatch.DrawString(smallFont, "No", pos, quittingSelectionYes ? Color.White : Color.SteelBlue);

            pos.X += 128;
            spriteBatch.DrawString(smallFont, "Yes", pos, quittingSelectionYes ? Color.SteelBlue : Color.White);

            spriteBatch.End();
        }

        private void DrawPauseScreen()
        {
            SpriteBatch spriteBatch = Graphics.spriteBatch;
            GraphicsDevice dev = Graphics.graphics.GraphicsDevice;

            dev.Clear(Color.Black);

            SpriteFont bigFont = Graphics.fonts[3];
            Rectangle titleSafe = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;

            spriteBatch.Begin();

            Vector2 pos = bigFont.MeasureString("Paused.");
            pos.X = (titleSafe.Width / 2 + titleSafe.Left) + (pos.X / 2);
            pos.Y = (titleSafe.Height / 2 + titleSafe.Top) - (pos.Y * 2);

            spriteBatch.DrawString(bigFont, "Paused.", pos, Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Only pass 0 of the current technique is started, and EffectOff ends it in reverse order.
        /// </summary>
        private void EffectOn(Effect effect)
        {
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
        }
        private void EffectOff(Effect effect)
        {
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        /// <summary>
        /// Flips each RGB channel, e.g. 250 becomes 5. The color is built from RGB only, so alpha
        /// is opaque.
        /// </summary>
        private Color Inverse(Color bg)
        {
            byte r = (byte)Math.Max(255 - bg.R, 0);
            byte g = (byte)Math.Max(255 - bg.G, 0);
            byte b = (byte)Math.Max(255 - bg.B, 0);
            return new Color(r, g, b);
        }

        /// <summary>
        /// Snow, except on SEIZURESCALE_BEGINS, BRUTAL and FINAL_BOSS, which pick red or yellow at
        /// random each frame.
        /// </summary>
        private Color BgColor()
        {
            if (craziness != SEIZURESCALE_BEGINS && craziness!=BRUTAL && craziness!=FINAL_BOSS) return Color.Snow;
            return Game1.r.Next(2)!=0?Color.Red:Color.Yellow;
        }

        private void DrawGUI()
        {
            Rectangle titleSafe = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea;
            int x = titleSafe.Left;
            int y = Graphics.graphics.GraphicsDevice.Viewport.TitleSafeArea.Top;

            SpriteBatch spriteBatch = Graphics.spriteBatch;
            SpriteFont font = Graphics.fonts[Graphics.GUI_FONT];
            // White text contrasts with the inverted background, since the HUD itself is drawn
            // without the inverse shader.
            Color textColor = inverse ? Color.White : Color.Black;

            string quotaString = string.Format("QUOTA:  {0:D2}", quota);
            spriteBatch.DrawString(font, quotaString, new Vector2(4 + x, y), textColor);

            int timeLeftSec = msLeft / 1000;
            // Shows hundredths: msLeft 12345 gives "12.34".
            int timeLeftMs = (msLeft % 1000) / 10;
            string timeString = string.Format("TIME:  {0:D2}.{1:D2}", timeLeftSec, timeLeftMs);
            spriteBatch.DrawString(font, timeString, new Vector2(4 + x, 20 + y), textColor);

            string scoreString = string.Format("SCORE:  {0:D10}", score);
            spriteBatch.DrawString(font, scoreString, new Vector2(4 + x, 40 + y), textColor);

            string hiscoreString = string.Format("HISCORE:  {0:D10}", highScore);
            spriteBatch.DrawString(font, hiscoreString, new Vector2(4 + x, 60 + y), textColor);
        }

        /// <summary>
        /// Draws tiles row by row in 64-pixel steps, returning x to the left edge at the end of
        /// each row.
        /// </summary>
        private void DrawMap(int mapOffsetX, int mapOffsetY)
        {
            Vector2 pos = new Vector2(mapOffsetX, mapOffsetY);

            for (int y = 0; y < map.GetLength(0); y++)
            {
                for (int x = 0; x < map.GetLength(1); x++)
                {
                    Graphics.spriteBatch.Draw(Graphics.tiles[map[y, x]], pos, Color.White);
                    pos.X += 64;
                }
                pos.X = mapOffsetX;
                pos.Y += 64;
            }
        }
    }
}
