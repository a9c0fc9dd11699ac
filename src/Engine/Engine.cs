using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using SpriteSheetRuntime;

namespace Innovation
{
    /// <summary>
    /// The kinds of component a draw pass can ask for; the game only has 2D objects.
    /// </summary>
    public enum ComponentType
    {
        Objects2D
    }

    /// <summary>
    /// Chooses which of a screen's components are drawn.
    /// </summary>
    public delegate bool ComponentPredicate(Component component);

    /// <summary>
    /// The engine's state, shared by every screen and component: the game, its graphics, content
    /// and services, the frame's time, and the ordered stack of screens.
    /// </summary>
    public static class Engine
    {
        public static Game gameReference;
        public static GraphicsDevice GraphicsDevice;
        public static SpriteBatch SpriteBatch;
        public static GameServiceContainer Services;
        public static ContentManager Content;
        public static Vector2 VirtualResolution;
        public static GameTime GameTime;
        public static ScreenCollection ScreenCollection;

        /// <summary>
        /// Sets the back buffer to screenSize and creates the background screen at index 0,
        /// which parents every component made without a screen.
        /// </summary>
        public static void SetupEngine(Game game, GraphicsDeviceManager graphics, Vector2 virtualResolution, Vector2 screenSize, bool fullScreen)
        {
            gameReference = game;
            graphics.PreferredBackBufferWidth = (int)screenSize.X;
            graphics.PreferredBackBufferHeight = (int)screenSize.Y;
            graphics.IsFullScreen = fullScreen;
            graphics.ApplyChanges();

            GraphicsDevice = graphics.GraphicsDevice;
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Services = game.Services;
            Content = new EngineContentManager(Services);
            VirtualResolution = virtualResolution;
            GameTime = new GameTime();
            ScreenCollection = new ScreenCollection();

            new Screen("backgroundScreen");

            // MonoGame streams a song on a thread of its own that can still be playing while the
            // process tears OpenAL down, which crashes the exit now and then: stop it first.
            game.Exiting += (sender, args) => MediaPlayer.Stop();
        }

        /// <summary>
        /// Updates a snapshot of the screens from the bottom up. A screen under an enabled screen
        /// that blocks update is skipped, and one under a screen that blocks input has its input
        /// disabled; the background screen is always updated. Screens disabled during the pass
        /// leave the collection at its end.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            GameTime = gameTime;

            List<Screen> screens = ScreenCollection.ToList();
            bool[] updates = new bool[screens.Count];
            bool blockUpdate = false;
            bool blockInput = false;

            for (int i = screens.Count - 1; i > 0; i--)
            {
                updates[i] = !blockUpdate;
                screens[i].InputDisabled = blockInput;

                if (!screens[i].Disabled)
                {
                    blockUpdate |= screens[i].BlocksUpdate;
                    blockInput |= screens[i].BlocksInput;
                }
            }

            for (int i = 0; i < screens.Count; i++)
            {
                if ((i == 0 || updates[i]) && !screens[i].Disabled && ScreenCollection.Contains(screens[i]))
                {
                    screens[i].Update();
                }
            }

            foreach (Screen screen in ScreenCollection.Where(screen => screen.Disabled).ToList())
            {
                ScreenCollection.Remove(screen);
            }
        }

        /// <summary>
        /// Draws the background screen, then every enabled screen from the topmost one that
        /// blocks draw upwards.
        /// </summary>
        public static void Draw(GameTime gameTime, ComponentType componentType)
        {
            List<Screen> screens = ScreenCollection.ToList();
            int first = 1;

            for (int i = screens.Count - 1; i > 0; i--)
            {
                if (!screens[i].Disabled && screens[i].BlocksDraw)
                {
                    first = i;
                    break;
                }
            }

            ComponentPredicate visible = component => component.Visible;
            screens[0].Draw(visible);

            for (int i = first; i < screens.Count; i++)
            {
                if (!screens[i].Disabled)
                {
                    screens[i].Draw(visible);
                }
            }
        }
    }

    /// <summary>
    /// The screens in order, the last one on top, reachable by index or by name.
    /// </summary>
    public class ScreenCollection : KeyedCollection<string, Screen>
    {
        protected override string GetKeyForItem(Screen item)
        {
            return item.name;
        }

        public ScreenCollection getScreenManager()
        {
            return this;
        }
    }

    /// <summary>
    /// Loads content from beside the executable; a sprite sheet is built from the texture of
    /// the same name.
    /// </summary>
    public class EngineContentManager : ContentManager
    {
        public EngineContentManager(GameServiceContainer services)
            : base(services, "")
        {
        }

        public override T Load<T>(string assetName)
        {
            if (typeof(T) == typeof(SpriteSheet))
            {
                return (T)(object)new SpriteSheet(base.Load<Texture2D>(assetName));
            }

            return base.Load<T>(assetName);
        }
    }
}
