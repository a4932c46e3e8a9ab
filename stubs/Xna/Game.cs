// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): the game loop, its window and the
// graphics device manager. Run() shows a Windows Forms window whose timer runs as many Updates of
// 1/60 s as real time calls for, then one Draw; Tick() steps the game without a window.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphicsManager;
        private bool initialized;
        private TimeSpan total;
        private Form window;

        public event EventHandler Exiting;

        public Game()
        {
            Content = new ContentManager();
        }

        public ContentManager Content { get; private set; }

        protected virtual void Initialize()
        {
            if (graphicsManager != null)
            {
                graphicsManager.CreateDevice();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// One frame at a fixed step of 1/60 s: initializes on the first call, then one Update and
        /// one Draw.
        /// </summary>
        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
            total += Step;
            GameTime time = new GameTime(Step, total);
            Update(time);
            Draw(time);
            GamePad.EndFrame();
        }

        public void Run()
        {
            Tick();
            GraphicsDevice device = graphicsManager.GraphicsDevice;
            window = new GameWindow();
            window.ClientSize = new System.Drawing.Size(device.backBuffer.Width, device.backBuffer.Height);
            window.Paint += (sender, e) => e.Graphics.DrawImageUnscaled(device.backBuffer, 0, 0);
            window.KeyDown += (sender, e) => Key(e.KeyCode, true);
            window.KeyUp += (sender, e) => Key(e.KeyCode, false);
            Timer timer = new Timer();
            timer.Interval = 16;
            Stopwatch clock = new Stopwatch();
            long updates = 0;
            timer.Tick += (sender, e) =>
            {
                long due = clock.Elapsed.Ticks / Step.Ticks;
                while (updates < due && window != null)
                {
                    updates++;
                    total += Step;
                    Update(new GameTime(Step, total));
                    GamePad.EndFrame();
                }
                if (window != null)
                {
                    Draw(new GameTime(Step, total));
                    window.Invalidate();
                }
            };
            timer.Start();
            clock.Start();
            Application.Run(window);
            timer.Stop();
        }

        /// <summary>
        /// Keys pressed in the window are fed to player one's game pad as buttons: arrows become
        /// the D-pad, Enter becomes Start and Escape becomes Back. In XNA the keyboard and the pad
        /// are read separately.
        /// </summary>
        private static void Key(Keys key, bool down)
        {
            Buttons button;
            switch (key)
            {
                case Keys.Up: button = Buttons.DPadUp; break;
                case Keys.Down: button = Buttons.DPadDown; break;
                case Keys.Left: button = Buttons.DPadLeft; break;
                case Keys.Right: button = Buttons.DPadRight; break;
                case Keys.A: button = Buttons.A; break;
                case Keys.B: button = Buttons.B; break;
                case Keys.X: button = Buttons.X; break;
                case Keys.Y: button = Buttons.Y; break;
                case Keys.Enter: button = Buttons.Start; break;
                case Keys.Escape: button = Buttons.Back; break;
                default: return;
            }
            if (down)
            {
                GamePad.Press(PlayerIndex.One, button);
            }
            else
            {
                GamePad.Release(PlayerIndex.One, button);
            }
        }

        public void Exit()
        {
            if (Exiting != null)
            {
                Exiting(this, EventArgs.Empty);
            }
            if (window != null)
            {
                Form closing = window;
                window = null;
                closing.Close();
            }
        }

        public void Dispose()
        {
            if (graphicsManager != null && graphicsManager.GraphicsDevice != null)
            {
                graphicsManager.GraphicsDevice.Dispose();
            }
        }

        /// <summary>
        /// Arrow keys and Enter reach the game instead of moving focus.
        /// </summary>
        private class GameWindow : Form
        {
            public GameWindow()
            {
                Text = "Game";
                DoubleBuffered = true;
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
            }

            protected override bool IsInputKey(Keys keyData)
            {
                return true;
            }
        }
    }

    public class GameTime
    {
        internal GameTime(TimeSpan elapsed, TimeSpan total)
        {
            ElapsedGameTime = elapsed;
            TotalGameTime = total;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
