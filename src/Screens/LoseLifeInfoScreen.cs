/*
 * A blocking message screen shown after a life is lost. It fades in until TransitionPosition
 * reaches 0.25, waits for Space or A, then fades out over 0.3 s before calling the real base
 * Disable. If it was built to go to game over, it creates a GameOverScreen and reorders the stack
 * so the level and HUD screens sit on top. It then disables them and discards the level's enemy
 * spawner. Draw centres the message and a prompt, both tinted by TransitionAlpha.
 */
using System;
using System.Linq;
using InnovationEngine.Framework.GameScreens;

using InnovationEngine.Components.Objects2D;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Innovation;
using TestOverheadGame.Misc;

namespace TestOverheadGame.Screens
{
    public class LoseLifeInfoScreen : Screen
    {

        private string messageForPause;
        private int score;
        private int levelNum;
        private bool disableTriggered;

        /// <summary>
        /// These are fetched when the screen is constructed, so the services must already be
        /// registered.
        /// </summary>
        private KeyboardDevice keyboard = Engine.Services.GetService<KeyboardDevice>();
        private GamepadDevice[] gamePad = Engine.Services.GetService<GamepadDevice[]>();

        /// <summary>
        /// When true, the closing fade leads into the game-over sequence instead of back into play.
        /// </summary>
        private bool goToGameOverScreen;

        private string gameMode;
        private int diff;

        public LoseLifeInfoScreen(bool goToGameOverScreenIn, int score, int levelNum,  string messageIn, string gameMode, int diff)
            : base("LoseLifeInfoScreen")
        {
            messageForPause = messageIn;

            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.3);
            // Blocking update and input stops the screens beneath from running while the message
            // is up.
            BlocksUpdate = true;
            BlocksInput = true;

            this.score = score;

            goToGameOverScreen = goToGameOverScreenIn;
            this.levelNum = levelNum;

            this.gameMode = gameMode;
            this.diff = diff;
        }

        private void disableHelper()
        {
            base.Disable();
        }

        /// <summary>
        /// Only sets a flag, so external Disable calls start the fade-out. The real removal happens
        /// in disableHelper once updateTransition reports false.
        /// </summary>
        public override void Disable()
        {
     
            disableTriggered = true;
        }
        
        public override void Update()
        {
            base.Update();
            if (keyboard.WasKeyPressed(Keys.Space)
            || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
            {
                Disable();
            }
            // The transition advances with direction -1 only while TransitionPosition is above
            // 0.25 and no close was requested. After that it holds until Space or A.
            if ((TransitionPosition > 0.25) && !disableTriggered)
            {
                updateTransition(Engine.GameTime, TransitionOnTime, -1);
            }
            else
            {
                if (disableTriggered)
                {
                    // After the close request, the transition runs with direction 1. Once it
                    // returns false, the base Disable runs and the optional game-over step
                    // follows.
                    if (!updateTransition(Engine.GameTime, TransitionOffTime, 1))
                    {
                        disableHelper();
                        if (goToGameOverScreen == true)
                        {
                            toGameOverScreen();
                        }
                    }
                }
            }
        }

        public override void LoadContent()
        {
            blankTexture = Misc.TOGGlobalGameState.blankTexture;
            defaultFont = Misc.TOGGlobalGameState.menuFont;

        }

        private void toGameOverScreen()
        {
            new GameOverScreen("Game Over", "Game Over", true, "Content/sound/music/Press_Start", score, levelNum, gameMode, diff);

            // Moves the screen third from the end to the end, twice. Example: [X, A, B, C] becomes
            // [X, B, C, A] and then [X, C, A, B], so A and B end on top in their original order.
            Screen levelScreen = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3);
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3));
            Engine.ScreenCollection.Add(levelScreen); 

            Screen hudScreen = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3);
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3));
            Engine.ScreenCollection.Add(hudScreen);

            // The cast below requires the screen at Count - 2 to be a LevelScreen at this point,
            // or it throws InvalidCastException.
            Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 1).Disable();

            Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2).Disable();

            ((LevelScreen)(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2))).enemySpawner.EnemyList.listOfComponents.Clear();
            ((LevelScreen)(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2))).enemySpawner.EnemyList.listOfComponents = null;
            ((LevelScreen)(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2))).enemySpawner.EnemyList = null;
            ((LevelScreen)(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2))).enemySpawner = null;
        }

        public override void Draw(ComponentPredicate cp)
        {

            base.Draw(cp);

            // Centring works as half the width minus half the text width. For example, a 400-unit
            // string on a 1920 width starts at x = 760.
            Vector2 messageSize = defaultFont.MeasureString(messageForPause);
            Vector2 centerMessage = new Vector2((int)Engine.VirtualResolution.X / 2 - messageSize.X / 2,
                                          (int)Engine.VirtualResolution.Y / 2 - messageSize.Y / 2);
            // A y origin of half the line spacing raises the text by half a line around its
            // computed position.
            Vector2 originPause = new Vector2(0,
                defaultFont.LineSpacing / 2);


            string pressAToContinue = "Push A to Continue";
            Vector2 PressAToContinueSize = defaultFont.MeasureString(pressAToContinue );
            // The prompt is centred the same way, then pushed 70 units below the message.
            Vector2 centerPressAToContinue = new Vector2((int)Engine.VirtualResolution.X / 2 - PressAToContinueSize.X / 2,
                                          (int)Engine.VirtualResolution.Y / 2 - PressAToContinueSize.Y / 2+70);
            Vector2 originPressAToContinue = new Vector2(0,
                defaultFont.LineSpacing / 2);

            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone,
           null, InnovationEngine.Framework.Utilities.Resolution.getTransformationMatrix());

            // Using TransitionAlpha as the alpha makes the text fade with the screen's transition.
            Engine.SpriteBatch.DrawString(defaultFont, messageForPause, centerMessage,
            new Color(255, 255, 255, TransitionAlpha), 0, originPause, 1f, SpriteEffects.None, 0f);

            Engine.SpriteBatch.DrawString(defaultFont, pressAToContinue, centerPressAToContinue,
            new Color(255, 255, 255, TransitionAlpha), 0, originPressAToContinue, 1f, SpriteEffects.None, 0f);
            Engine.SpriteBatch.End();
        }
    }
}
