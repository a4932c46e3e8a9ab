// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the gamepads. Player one's pad
// is fed by the window's keyboard (and by tests through Press, Release and SetLeftThumbStick); a
// press released before the next frame still reads as down in that frame. There is no motor.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Tracks, for each of four players, a held set, a pressed set and a left-stick value, which
    /// GetState copies into a fresh state. This enum has only ten buttons, fewer than XNA's.
    /// </summary>
    public enum Buttons
    {
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        A,
        B,
        X,
        Y,
        Start,
        Back
    }

    public static class GamePad
    {
        private static readonly HashSet<Buttons>[] held = { new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>() };
        private static readonly HashSet<Buttons>[] pressed = { new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>() };
        private static readonly Vector2[] leftSticks = new Vector2[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;
            HashSet<Buttons> down = new HashSet<Buttons>(held[i]);
            down.UnionWith(pressed[i]);
            return new GamePadState(playerIndex == PlayerIndex.One, down, leftSticks[i]);
        }

        /// <summary>
        /// Does nothing and returns void, unlike XNA, where this call drives the pad's motors and
        /// returns a bool.
        /// </summary>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
        }

        public static void Press(PlayerIndex playerIndex, Buttons button)
        {
            held[(int)playerIndex].Add(button);
            pressed[(int)playerIndex].Add(button);
        }

        public static void Release(PlayerIndex playerIndex, Buttons button)
        {
            held[(int)playerIndex].Remove(button);
        }

        public static void SetLeftThumbStick(PlayerIndex playerIndex, Vector2 value)
        {
            leftSticks[(int)playerIndex] = value;
        }

        internal static void EndFrame()
        {
            foreach (HashSet<Buttons> set in pressed)
            {
                set.Clear();
            }
        }
    }

    public struct GamePadState
    {
        private readonly HashSet<Buttons> down;
        private readonly GamePadThumbSticks thumbSticks;
        private readonly bool connected;

        internal GamePadState(bool connected, HashSet<Buttons> down, Vector2 left)
        {
            this.connected = connected;
            this.down = down;
            thumbSticks = new GamePadThumbSticks(left);
        }

        public bool IsConnected { get { return connected; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }

        public bool IsButtonDown(Buttons button)
        {
            return down != null && down.Contains(button);
        }
    }

    public struct GamePadThumbSticks
    {
        private readonly Vector2 left;

        internal GamePadThumbSticks(Vector2 left)
        {
            this.left = left;
        }

        public Vector2 Left { get { return left; } }
    }
}
