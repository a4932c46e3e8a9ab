using Microsoft.Xna.Framework;

namespace Harder__Better__Faster__Stronger_
{
    /// <summary>
    /// One screen of the game. Game1 keeps whatever Update returns as the current screen, so a
    /// screen returns itself to stay, or the next screen to move on.
    /// </summary>
    abstract class GameState
    {
        public abstract GameState Update(GameTime gameTime);

        public abstract void Draw(GameTime gameTime);
    }
}
