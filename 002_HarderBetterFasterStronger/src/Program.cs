/*
 * Entry point: runs the game loop, and the using block disposes the game when Run returns.
 */
namespace Harder__Better__Faster__Stronger_ {
    static class Program {
        static void Main(string[] args) {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
