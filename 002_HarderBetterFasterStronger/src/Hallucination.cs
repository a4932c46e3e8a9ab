/*
 * Drifting line of text whose message depends on a craziness level. The constructor picks a font,
 * a string and a random start that keeps the text inside a 1280x720 screen. Update moves it one
 * step and ramps its alpha up and then down. Dead reports when it has faded out or left the
 * screen, and all randomness comes from the shared Game1.r.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Harder__Better__Faster__Stronger_ {
    class Hallucination {
        public readonly string str;
        public Vector2 pos;
        public int alpha;
        private int alphaDelta;
        private Vector2 dir;
        public SpriteFont font;

        public Hallucination(int craziness) {
            // Next(1, 5) yields 1 to 4, so font 0 is never used here.
            font = Graphics.fonts[Game1.r.Next(1, 5)];
            str = ChooseString(craziness);
            Vector2 size = font.MeasureString(str);
            int width = 1280 - (int)size.X;
            int height = 720 - (int)size.Y;
            // Math.Max keeps the bound at zero when the text is wider or taller than the screen,
            // since Random.Next throws on a negative bound; Next(0) returns 0.
            pos = new Vector2(Game1.r.Next(Math.Max(0, width)), Game1.r.Next(Math.Max(0, height)));
            alpha = 0;
            alphaDelta = 2;
            // Each component is -1, 0 or 1, so the text may also stand still.
            dir = new Vector2(Game1.r.Next(-1, 2), Game1.r.Next(-1, 2));
        }
        private static string ChooseString(int craziness) {
            Game1.r.Next();
            string[] possibilities;
            // Level 1 gives sane messages, 2 antsy ones one time in three, 3 antsy ones two times
            // in three, 4 each list one time in three, and any other value crazy ones.
            switch (craziness) {
                case 1:
                    possibilities = Game1.saneMsgs;
                    break;

                case 2:
                    possibilities = (Game1.r.Next(3) == 2 ?
                        Game1.antsyMsgs : Game1.saneMsgs);
                    break;

                case 3:
                    possibilities = (Game1.r.Next(3) == 2 ?
                        Game1.saneMsgs : Game1.antsyMsgs);
                    break;

                case 4:
                    switch (Game1.r.Next(3)) {
                        case 0: possibilities = Game1.saneMsgs; break;
                        case 1: possibilities = Game1.antsyMsgs; break;
                        default: possibilities = Game1.crazyMsgs; break;
                    }
                    break;
                default:
                    possibilities = Game1.crazyMsgs;
                    break;
            }
            // In trial mode one pick in ten is replaced, after the list has already been chosen.
            if (Guide.IsTrialMode && Game1.r.Next(10) == 9) {
                return "BUY THE FULL GAME";
            }
            // The chosen list must not be empty: Next(0) gives 0, and indexing an empty array
            // throws.
            return possibilities[Game1.r.Next(possibilities.Length)];
        }
        public void Update() {
            pos += dir;
            alpha += alphaDelta;
            // Alpha climbs by 2 from 0, so 128 updates reach 256, which is clamped to 255. The
            // sign then flips, and about 128 more updates take it below zero.
            if (alpha >= 255) {
                alpha = 255; alphaDelta = -alphaDelta;
            }

        }
        public bool Dead() {
            // Negative alpha means the fade-out has finished; the other tests are true once the
            // text lies wholly past an edge.
            return alpha < 0 || pos.X > 1280 || pos.Y > 720 ||
                pos.X < -font.MeasureString(str).X ||
                pos.Y < -font.MeasureString(str).Y;
        }


    }
}
