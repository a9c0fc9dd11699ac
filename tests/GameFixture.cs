using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using Innovation;
using InnovationEngine.Framework.GameScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TestOverheadGame.Misc;
using TestOverheadGame.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestOverheadGame.Tests
{
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Runs the real game once for the whole test run, on its own thread, in the X display the
    /// tests run under. Steps run on the game thread between frames; keys go through X.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly string DataHome = Directory.CreateTempSubdirectory("togtests").FullName;
        public OverheadTestGame Game;

        /// <summary>
        /// What the first frames showed: screen names bottom up, back buffer size, song playing.
        /// </summary>
        public string[] StartScreens;
        public Point StartBackBuffer;
        public bool StartMenuSongPlaying;
        public bool StartBuyShown;
        public string[] StartEntries;

        readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();
        volatile int frames;
        volatile Exception crash;

        public int Frames
        {
            get { return frames; }
        }

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Thread thread = new Thread(() =>
            {
                try
                {
                    Game = new OverheadTestGame();
                    Game.Components.Add(new Stepper(this));
                    Game.Run();
                }
                catch (Exception e)
                {
                    crash = e;
                }
            });
            thread.IsBackground = true;
            thread.Start();

            WaitFrames(10);
            Run(() =>
            {
                StartScreens = Engine.ScreenCollection.Select(screen => screen.name).ToArray();
                StartBackBuffer = new Point(Engine.GraphicsDevice.PresentationParameters.BackBufferWidth,
                    Engine.GraphicsDevice.PresentationParameters.BackBufferHeight);
                StartMenuSongPlaying = Microsoft.Xna.Framework.Media.MediaPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Playing
                    && Microsoft.Xna.Framework.Media.MediaPlayer.Queue.ActiveSong == TOGGlobalGameState.menuSong;
                TitleScreen title = (TitleScreen)Top;
                StartBuyShown = Field<Innovation.Component>(title, "buySprite").Visible;
                StartEntries = title.menuEntries.Select(entry => entry.text).ToArray();
                return 0;
            });
            Xdotool("mousemove 960 540");
        }

        public void Dispose()
        {
            Run(() =>
            {
                Game.Exit();
                return 0;
            });
        }

        class Stepper : GameComponent
        {
            readonly GameFixture fixture;

            public Stepper(GameFixture fixture)
                : base(fixture.Game)
            {
                this.fixture = fixture;
            }

            public override void Update(GameTime gameTime)
            {
                while (fixture.steps.TryDequeue(out Action step))
                    step();
                fixture.frames++;
            }
        }

        /// <summary>
        /// Runs the step on the game thread after the next frame's update and returns its result.
        /// </summary>
        public T Run<T>(Func<T> step)
        {
            T result = default;
            Exception failure = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            steps.Enqueue(() =>
            {
                try
                {
                    result = step();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the game stopped taking steps: " + crash);
            if (failure != null)
                throw new Exception("step failed", failure);
            return result;
        }

        public void WaitFrames(int count)
        {
            int target = frames + count;
            Stopwatch watch = Stopwatch.StartNew();
            while (frames < target)
            {
                Assert.True(crash == null, "the game crashed: " + crash);
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "the game stopped running frames");
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// Waits up to the given game seconds for the condition, read on the game thread.
        /// </summary>
        public bool WaitFor(Func<bool> condition, double seconds)
        {
            for (int i = 0; i < seconds * 60; i += 5)
            {
                if (Run(condition))
                    return true;
                WaitFrames(5);
            }
            return Run(condition);
        }

        public static void Xdotool(string arguments)
        {
            using (Process process = Process.Start("xdotool", arguments))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Presses each key (xdotool names) for a few frames, as a player does.
        /// </summary>
        public void Press(params string[] keys)
        {
            foreach (string key in keys)
            {
                Xdotool("keydown " + key);
                WaitFrames(3);
                Xdotool("keyup " + key);
                WaitFrames(3);
            }
        }

        public Screen Top
        {
            get { return Engine.ScreenCollection.Last(); }
        }

        public Screen TopOnGame()
        {
            return Run(() => Top);
        }

        public static T Field<T>(object owner, string name)
        {
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(owner);
        }

        /// <summary>
        /// Presses the button on the first pad for one frame: this component comes after the
        /// input devices on the background screen, so it changes the pad once they have read it.
        /// </summary>
        public class PadPress : Innovation.Component
        {
            readonly Buttons button;

            public PadPress(Buttons button)
            {
                this.button = button;
            }

            public override void Update()
            {
                GamepadDevice pad = Engine.Services.GetService<GamepadDevice[]>()[0];
                typeof(GamepadDevice).GetField("previous", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pad, new GamePadState());
                typeof(GamepadDevice).GetField("current", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button));
                DisableComponent();
            }
        }

        /// <summary>
        /// Puts the title over a fresh setup screen with the gamepad's B button.
        /// </summary>
        public void BackToTitle()
        {
            Run(() => new PadPress(Buttons.B));
            WaitFrames(5);
        }

        /// <summary>
        /// From the title: opens setup, picks the mode and difficulty with A/D and starts a level.
        /// </summary>
        internal LevelScreen StartLevel(int mode = 0, int difficulty = 0)
        {
            BackToTitle();
            Press("Return");
            Press("s");
            Press(Enumerable.Repeat("d", mode).ToArray());
            Press("s");
            Press(Enumerable.Repeat("d", difficulty).ToArray());
            Press("w", "w", "Return");
            Assert.True(WaitFor(() => Engine.ScreenCollection.Count == 3 && Top is TestOverheadGameHUD, 1));
            return Run(() => (LevelScreen)Engine.ScreenCollection[1]);
        }

        internal static Grid GridOf(LevelScreen level)
        {
            return Field<Grid>(level, "gameGrid");
        }

        internal static Player PlayerOf(LevelScreen level)
        {
            return Field<Player>(level, "testChar");
        }

        /// <summary>
        /// Walks the level's player to the cell with W/A/S/D, one cell at a time.
        /// </summary>
        internal void WalkTo(LevelScreen level, int column, int row)
        {
            Player player = PlayerOf(level);
            for (int step = 0; step < 20; step++)
            {
                Vector2 at = Run(() => player.positionOnGrid);
                if (at == new Vector2(column, row))
                    return;
                string key = at.X < column ? "d" : at.X > column ? "a" : at.Y < row ? "s" : "w";
                Press(key);
                WaitFrames(12);
            }
            Assert.Equal(new Vector2(column, row), Run(() => player.positionOnGrid));
        }

        /// <summary>
        /// The cells whose judging matches right, as (column, row), nearest the player first.
        /// </summary>
        internal (int, int)[] Cells(LevelScreen level, bool right)
        {
            return Run(() =>
            {
                Grid grid = GridOf(level);
                Vector2 at = PlayerOf(level).positionOnGrid;
                return Enumerable.Range(0, 49)
                    .Select(index => (index % 7, index / 7))
                    .Where(cell => grid.GridValues[cell.Item1, cell.Item2].Text != ""
                        && grid.doMathAtCell(cell.Item1, cell.Item2) == right)
                    .OrderBy(cell => Math.Abs(cell.Item1 - at.X) + Math.Abs(cell.Item2 - at.Y))
                    .ToArray();
            });
        }

        public HighScoreData ReadHighScores()
        {
            using (FileStream stream = File.OpenRead(HighScoresPath))
                return (HighScoreData)new XmlSerializer(typeof(HighScoreData)).Deserialize(stream);
        }

        public string HighScoresPath
        {
            get { return Path.Combine(DataHome, Assembly.GetEntryAssembly().GetName().Name, "a", "highscores.xml"); }
        }
    }
}
