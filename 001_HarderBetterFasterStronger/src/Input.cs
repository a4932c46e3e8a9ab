using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Harder__Better__Faster__Stronger_
{
    /// <summary>
    /// The pads are read once a frame in Update, so every question gets the same answer however
    /// often a screen asks it within that frame.
    /// </summary>
    static class Input
    {
        public const Buttons OK = Buttons.A;
        public const Buttons Cancel = Buttons.B;
        public const Buttons Quit = Buttons.Back;
        public const Buttons Pause = Buttons.Start;
        public const Buttons Restart = Buttons.Y;
        public const Buttons Up = Buttons.DPadUp;
        public const Buttons Down = Buttons.DPadDown;
        public const Buttons Left = Buttons.DPadLeft;
        public const Buttons Right = Buttons.DPadRight;

        public static PlayerIndex controllingPlayer = PlayerIndex.One;

        /// <summary>
        /// How far the left stick must lean before it counts as a direction.
        /// </summary>
        public static float thumbstickSensitivity = 0.5f;

        private static readonly Buttons[] directions = new Buttons[] { Up, Down, Left, Right };
        private static GamePadState[] current = new GamePadState[4];
        private static GamePadState[] previous = new GamePadState[4];

        public static void Update()
        {
            for (int i = 0; i < current.Length; i++)
            {
                previous[i] = current[i];
                current[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        // Newly pressed this frame on the controlling pad
        public static bool IsKeyHit(Buttons button)
        {
            return IsKeyHit(button, (int)controllingPlayer);
        }

        // The first pad that newly pressed the button, if any
        public static PlayerIndex? IsKeyHitAny(Buttons button)
        {
            for (int i = 0; i < current.Length; i++)
            {
                if (IsKeyHit(button, i))
                {
                    return (PlayerIndex)i;
                }
            }
            return null;
        }

        // The direction the DPad or the left stick newly points to this frame
        public static Buttons? GetMovementDirection()
        {
            int i = (int)controllingPlayer;
            foreach (Buttons dir in directions)
            {
                if (Points(current[i], dir) && !Points(previous[i], dir))
                {
                    return dir;
                }
            }
            return null;
        }

        public static bool ThumbStickReleased()
        {
            foreach (Buttons dir in directions)
            {
                if (Points(current[(int)controllingPlayer], dir))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsKeyHit(Buttons button, int player)
        {
            return current[player].IsButtonDown(button) && !previous[player].IsButtonDown(button);
        }

        private static bool Points(GamePadState state, Buttons dir)
        {
            Vector2 stick = state.ThumbSticks.Left;
            switch (dir)
            {
                case Up:
                    return state.IsButtonDown(dir) || stick.Y > thumbstickSensitivity;
                case Down:
                    return state.IsButtonDown(dir) || stick.Y < -thumbstickSensitivity;
                case Left:
                    return state.IsButtonDown(dir) || stick.X < -thumbstickSensitivity;
                default:
                    return state.IsButtonDown(dir) || stick.X > thumbstickSensitivity;
            }
        }
    }
}
