using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Harder__Better__Faster__Stronger_
{
    // A hallucination (random nonsense appearing on screen as the player goes crazy)
    class Hallucination
    {
        public readonly string str; // The string that this hallucination displays

        public Vector2 pos; // Its position on screen
        public int alpha; // Alpha timing (for increasing/decreasing alpha)
        private int alphaDelta; // How much to change alpha per update
        private Vector2 dir; // Direction to move in on an update
        public SpriteFont font; // The randomly selected font used (bigger fonts can be chosen occasionally)

        /// <summary>
        /// Craziness picks which message pool is used; the font, start position and drift direction
        /// are chosen at random.
        /// </summary>
        public Hallucination(int craziness)
        {
            // The upper bound is exclusive, so the +1 lets H4 be picked; Display at index 0 is
            // never used.
            font = Graphics.fonts[Game1.r.Next(
                (int)Graphics.Fonts.H1,
                (int)Graphics.Fonts.H4 + 1)]; // First font is for GUI
            str = ChooseString(craziness);
            Vector2 len = font.MeasureString(str);

            // Keeps the whole string inside a 1280x720 screen; if the string is wider or taller
            // than the screen, Math.Max pins that axis to 0.
            int maxx = 1280 - (int)len.X;
            int maxy = 720 - (int)len.Y;

            pos = new Vector2(Game1.r.Next(Math.Max(0, maxx)), Game1.r.Next(Math.Max(0, maxy)));
            alpha = 0;
            alphaDelta = 2;
            // Each axis is -1, 0 or 1 pixel per update, so a hallucination can also stay still.
            dir = new Vector2(Game1.r.Next(-1, 2), Game1.r.Next(-1, 2));
        }

        // Pick a string to use, based on how crazy the player is at the moment
        private static string ChooseString(int craziness)
        {
            Game1.r.Next();

            string[] strs;
            switch (craziness)
            {
                case 1:
                    // Pick sane only
                    strs = Game1.saneMsgs;
                    break;
                case 2:
                    // Roughly a 1-in-3 chance of an antsy message at level 2, and a 1-in-3 chance
                    // of a sane one at level 3.
                    strs = Game1.r.Next(3) == 2 ? Game1.antsyMsgs : Game1.saneMsgs;
                    break;
                case 3:
                    strs = Game1.r.Next(3) == 2 ? Game1.saneMsgs : Game1.antsyMsgs;
                    break;
                case 4:
                    switch (Game1.r.Next(3))
                    {
                        case 0:
                            strs = Game1.saneMsgs;
                            break;
                        case 1:
                            strs = Game1.antsyMsgs;
                            break;
                        default:
                            strs = Game1.crazyMsgs;
                            break;
                    }
                    break;
                // Any other value, including 0 or anything above 4, gives crazy messages only.
                default:
                    // Pick crazy only
                    strs = Game1.crazyMsgs;
                    break;
            }

            // If it's a trial, have a small chance at showing the "buy the game" text
            if (Guide.IsTrialMode && Game1.r.Next(10) == 9)
            {
                return "BUY THE FULL GAME";
            }

            // Pick a string of the set chosen
            return strs[Game1.r.Next(strs.Length)];
        }

        public void Update()
        {
            pos = pos + dir;

            // At +2 per update the alpha reaches 255 after about 128 updates, then falls back at
            // the same rate.
            alpha = alpha + alphaDelta;

            if (alpha >= 255)
            {
                alpha = 255;
                alphaDelta = -alphaDelta;
            }
        }

        // See if it's gone off screen (or started to fade)
        public bool Dead()
        {
            // A negative alpha means the fade-out has finished; the position checks use the string
            // size so the text is gone only once it is fully off screen.
            return alpha < 0 || pos.X > 1280 || pos.Y > 720 ||
                pos.X < -font.MeasureString(str).X || pos.Y < -font.MeasureString(str).Y;
        }
    }
}
