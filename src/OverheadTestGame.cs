/*
 * Sets up the game. LoadContent configures the engine at a 1920x1080 virtual resolution, registers
 * the mouse, the keyboard and four gamepads as services, and loads shared content behind a
 * temporary loading screen before pushing the setup and title screens. Each Update advances the
 * engine and exits on Escape. It also opens or closes a pause screen on P, Back or the system
 * guide, but only while a game screen exists. Pressing B on any pad removes every screen except
 * the first, drops the global enemy spawner and rebuilds the menus. Draw clears to black and draws
 * only 2D components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using TestOverheadGame.Screens;
using InnovationEngine.Framework.Utilities;
using Innovation;

namespace TestOverheadGame
{
    public class OverheadTestGame : Game
    {
        GraphicsDeviceManager graphics;
       
        /// <summary>
        /// Records that the system guide was open while a game was paused, so the pause can be
        /// dismissed automatically once the guide closes.
        /// </summary>
        bool lastTickGuideVisible = false;

        public OverheadTestGame()
        {
            graphics = new GraphicsDeviceManager(this);

            // Guide.IsVisible, which the pause logic reads, depends on the gamer services
            // component being registered.
            Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {

            Vector2 conceptualResolution = new Vector2(1920, 1080);
            Vector2 conceptualScreenSize = new Vector2(1920, 1080);
            Engine.SetupEngine(this, graphics, conceptualResolution, conceptualScreenSize, false);


            ///**create the service containers**/

            //master controller of the mouse
            MouseDevice mouseService = new MouseDevice();
            //master controller of the keyboard
            KeyboardDevice kb = new KeyboardDevice();
            //master controller of the gamepad
            GamepadDevice gp = new GamepadDevice(PlayerIndex.One);
            GamepadDevice gp2 = new GamepadDevice(PlayerIndex.Two);
            GamepadDevice gp3 = new GamepadDevice(PlayerIndex.Three);
            GamepadDevice gp4 = new GamepadDevice(PlayerIndex.Four);

            // Order matches PlayerIndex One to Four. Registering the array as one service lets
            // callers check all four pads at once.
            GamepadDevice[] gps = { gp, gp2, gp3, gp4 };

            /**finalize the services, now they can be used**/

            // add the mouse and keyboard services to the Engine.Services container
            Engine.Services.AddService(typeof(MouseDevice), mouseService);
            Engine.Services.AddService(typeof(KeyboardDevice), kb);
            // These services have to exist before any screen is built, because screens such as
            // LoseLifeInfoScreen fetch them in field initializers.
            Engine.Services.AddService(typeof(GamepadDevice[]), gps);

            // A "Loading" screen is up while loadAllContent runs, then it is disabled and its
            // "pauseScreen" entry removed. Update uses the presence of that name to decide whether
            // to open or close a pause.
            MyPauseScreen pauseScr = new MyPauseScreen("", "Loading");
            Misc.TOGGlobalGameState.loadAllContent();

            pauseScr.Disable();
            Engine.ScreenCollection.Remove("pauseScreen");

            // The setup screen is created first and the title screen last, with the title screen
            // given the menu music path.
            new GameSetupScreen("gameSetupScreen", "Game Setup", true, true);
            new TitleScreen("titleSetupScreen", "", false, "Content/sound/music/mrrogers_poser");
        
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            //assign time to the master class
            Engine.Update(gameTime);

            // IsKeyDown rather than WasKeyPressed: holding Escape in any frame exits.
            if (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(Keys.Escape))
                Exit();

            // Guide.IsVisible stays true on every frame the guide is open, so this branch runs
            // repeatedly for as long as the guide is showing.
            if (Engine.Services.GetService<KeyboardDevice>().WasKeyPressed(Keys.P) || GamepadDevice.checkAllControllersButtonPressed(Engine.Services.GetService<GamepadDevice[]>(), Buttons.Back)
               || Guide.IsVisible)
            {

                // Pausing only applies when a screen exists under one of these five game names; on
                // menus, P and Back do nothing here.
                if (Engine.ScreenCollection.Contains("game") || Engine.ScreenCollection.Contains("game 0") || Engine.ScreenCollection.Contains("game 1") || Engine.ScreenCollection.Contains("game 2") || Engine.ScreenCollection.Contains("game 3"))
                {
                    if (Guide.IsVisible)
                    {
                        lastTickGuideVisible = true;
                    }
                    // A first press creates the pause screen and pauses the music. A later press
                    // closes it, but not while the guide is still visible, so an open guide keeps
                    // the game paused.
                    if(!Engine.ScreenCollection.getScreenManager().Contains("pauseScreen"))
                    {
                        new MyPauseScreen("", "Pause");
                        Misc.TOGGlobalGameState.pauseMusic();
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            Misc.TOGGlobalGameState.unPauseMusic();
                            Engine.ScreenCollection["pauseScreen"].Disable();
                            lastTickGuideVisible = false;
                        }
                        

                    }
                   

                }
            }

            // The guide has just closed after causing a pause, so the music resumes and the pause
            // screen is dismissed with no key press.
            if (!Guide.IsVisible && lastTickGuideVisible)
            {
                Misc.TOGGlobalGameState.unPauseMusic();
                Engine.ScreenCollection["pauseScreen"].Disable();
                lastTickGuideVisible = false;
            }

            if(GamepadDevice.checkAllControllersButtonPressed(Engine.Services.GetService<GamepadDevice[]>(), Buttons.B))
            {
                // Walks down from the top so each removal leaves the lower indices valid, and
                // stops before index 0. Example: with Count 5 it removes indices 4, 3, 2 and 1.
                for (int i = Engine.ScreenCollection.Count - 1; i > 0; i--)
                {
                    Engine.ScreenCollection.RemoveAt(i);
                }
                // The guard covers a B press on menus, where no spawner exists. Otherwise the
                // spawner's enemy list is emptied and every reference is dropped so no enemies
                // carry over.
                if (Misc.TOGGlobalGameState.enemySpawner != null && Misc.TOGGlobalGameState.enemySpawner.EnemyList != null)
                {
                    Misc.TOGGlobalGameState.enemySpawner.EnemyList.listOfComponents.Clear();
                    Misc.TOGGlobalGameState.enemySpawner.EnemyList.listOfComponents = null;
                    Misc.TOGGlobalGameState.enemySpawner.EnemyList = null;
                    Misc.TOGGlobalGameState.enemySpawner = null;
                }


                // Rebuilds the same setup-then-title stack as LoadContent. The music is stopped
                // first so the title screen's music can start fresh.
                new GameSetupScreen("gameSetupScreen", "Game Setup", true, true);
                Misc.TOGGlobalGameState.stopMusic();
                new TitleScreen("titleSetupScreen", "", false, "Content/sound/music/mrrogers_poser");
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            Engine.Draw(gameTime, ComponentType.Objects2D);

            base.Draw(gameTime);
        }
    }
}
