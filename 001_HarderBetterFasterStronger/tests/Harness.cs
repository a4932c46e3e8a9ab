using System;
using System.IO;
using System.Reflection;
using Harder__Better__Faster__Stronger_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a Game1 as Program does, steps it frame by frame and presses the stand-in's pad; each
    /// harness has its own storage folder (or shares one, for the next start).
    /// </summary>
    sealed class Harness : IDisposable
    {
        public readonly Game1 Game = new Game1();
        public readonly string Storage;
        public bool Exited;

        public Harness(string gamertag = "Tester", string storage = null)
        {
            Storage = storage ?? Path.Combine(Path.GetTempPath(), "hbfs-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE", Storage);
            Environment.SetEnvironmentVariable("XNA_GAMERTAG", gamertag);
            Guide.SimulateTrialMode = true;
            Game1.sd = null;
            Input.controllingPlayer = PlayerIndex.One;
            Input.thumbstickSensitivity = 0.5f;
            GamePad.SetLeftThumbStick(PlayerIndex.One, Vector2.Zero);
            Game.Exiting += (sender, e) => Exited = true;
            Game.Tick();
        }

        public GameState Screen
        {
            get { return Game.currentState; }
            set { Game.currentState = value; }
        }

        /// <summary>The file the game saves in its container.</summary>
        public string SaveFile(string name)
        {
            string folder = Path.Combine(Storage, typeof(Game1).Assembly.GetName().Name);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        public void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.Tick();
            }
        }

        /// <summary>A quick press: down in one frame, up in the next.</summary>
        public void Tap(params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                GamePad.Press(PlayerIndex.One, button);
                GamePad.Release(PlayerIndex.One, button);
                Tick(2);
            }
        }

        /// <summary>Skips the fade, presses A and lets the storage selector close.</summary>
        public void ToMenu()
        {
            Tap(Buttons.A, Buttons.A);
        }

        /// <summary>Get to Work, then the title words, to map 0.</summary>
        public MainGame StartGame()
        {
            ToMenu();
            Tap(Buttons.A);
            Tick(70);
            return (MainGame)Screen;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Field(target, field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        public static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static FieldInfo Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>What the stand-in's marketplace and message boxes print while the action runs.</summary>
        public static string Printed(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter text = new StringWriter();
            Console.SetOut(text);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return text.ToString();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
