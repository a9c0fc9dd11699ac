/*
 * Menu screen where the player picks a game mode and difficulty and starts a level, or opens the
 * high-score or options screens. The constructor creates six entries in this order: Start Game,
 * Game Type, Difficulty, High Scores, Options and Exit. It also creates hint sprites that start
 * hidden. The selectedEntry values 0, 3 and 4 in handleInput refer to that order. Update runs
 * every frame to set hint visibility and enable or disable Start Game from trial mode and the
 * current toggle values, and it handles the X-button purchase path. After creating a new screen,
 * handleInput calls levelScreenBeneathTopScreen to reorder Engine.ScreenCollection.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Innovation;
using InnovationEngine.Framework.GameScreens;
using InnovationEngine.Components.Objects2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TestOverheadGame.Misc;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
#endregion
//*** GameSetupScreen.cs
//The GameSetupScreen class defines a screen to determine what GameMode and 
//GameDifficulty the game will be played on
namespace TestOverheadGame.Screens
{
    class GameSetupScreen : MenuScreen
    {
        #region Private variables
        /// <summary>
        /// Toggle with five options; its value is passed as the difficulty to both LevelRule and
        /// Score.
        /// </summary>
        MenuEntry difficultyME;
        /// <summary>
        /// Kept in a field so Update can disable it while a game type that is locked in trial mode
        /// is selected.
        /// </summary>
        MenuEntry startGameME;
        /// <summary>
        /// Its value is compared with the GameModes values to choose which mode to start.
        /// </summary>
        GameModeMenuEntry gameTypeME;
        Sprite buySprite; //A picture that shows the user otpions for purchasing the full version
        Sprite buySprite2; //A picture that shows the user options for purchasing a specific difficulty/game mode
        Sprite diffMessageSprite3; //A picture that shows the user information about their difficulty selection
        Sprite diffMessageSprite4; //A picture that shows the user information about their difficulty selection
        Sprite diffMessageSprite5; //A picture that shows the user information about their difficulty selection
        /// <summary>
        /// Cleared when a game is started and never set again here, so the difficulty hints stay
        /// hidden for the rest of this screen's life.
        /// </summary>
        bool showDiffMessage = true;
        #endregion
        //Name, Title, Slide in or not
        public GameSetupScreen(string name, string menuTitle,bool musicOnOff, bool slideTextIn)
            : base(name, menuTitle, slideTextIn)
        {
            BlocksDraw = true;
            BlocksUpdate = true;
            InputDisabled = true;
            buySprite = new Sprite(75, 540,TestOverheadGame.Misc.TOGGlobalGameState.buy, this);
            buySprite2 = new Sprite(1150, 240, TestOverheadGame.Misc.TOGGlobalGameState.buy2, this);
            diffMessageSprite3 = new Sprite(1150, 350, TestOverheadGame.Misc.TOGGlobalGameState.diffMessage3, this);
            diffMessageSprite4 = new Sprite(1150, 350, TestOverheadGame.Misc.TOGGlobalGameState.diffMessage4, this);
            diffMessageSprite5 = new Sprite(1150, 350, TestOverheadGame.Misc.TOGGlobalGameState.diffMessage5, this);
            // All sprites start hidden, and Update recomputes their visibility every frame.
            buySprite.Visible = false;
            buySprite2.Visible = false;
            diffMessageSprite3.Visible = false;
            diffMessageSprite4.Visible = false;
            diffMessageSprite5.Visible = false;
            // Only the first buy sprite can be shown at construction; buySprite2 depends on the
            // chosen game type and waits for Update.
            if (Guide.IsTrialMode)
            {
                buySprite.Visible = true;
            }
            startGameME = new MenuEntry(
                "Start Game",
                MenuEntry.ToggleTypes.None,
                new Vector2(870, 250),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX, 
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                this);

            // Five game-type options; this is the second entry created, index 1.
            gameTypeME = new GameModeMenuEntry(
                "Game Type",
                MenuEntry.ToggleTypes.MultiOptions,
                new Vector2(770, 350),
                5,
                this);

            difficultyME = new MenuEntry(
                "Difficulty",
                MenuEntry.ToggleTypes.MultiOptions,
                new Vector2(840, 450),
                5,
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                this);

            // The High Scores, Options and Exit entries are not stored in fields; handleInput
            // reaches High Scores and Options by their indices 3 and 4.
            new MenuEntry(
                "High Scores",
                MenuEntry.ToggleTypes.None,
                new Vector2(867, 550),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                 this);

            new MenuEntry(
                "Options",
                MenuEntry.ToggleTypes.None,
                new Vector2(901, 650),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                 this);

            new MenuEntry(
                "Exit Game",
                MenuEntry.ToggleTypes.Exit,
                new Vector2(891, 750),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                this);

            // Full-screen background sized to the engine's virtual resolution, created after the
            // entries.
            new Sprite(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y, TestOverheadGame.Misc.TOGGlobalGameState.gameBackground, this);
        }

        public override void LoadContent()
        {
            // Uses the texture and font already held in TOGGlobalGameState instead of loading
            // content here.
            blankTexture =  TestOverheadGame.Misc.TOGGlobalGameState.blankTexture;
            defaultFont =  TestOverheadGame.Misc.TOGGlobalGameState.menuFont;
        }


        public override void handleInput()
        {
            // Nothing in this method, including base.handleInput, runs while input is not allowed.
            if (IsInputAllowed)
            {
                if (keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {
                    if (selectedEntry == 0)
                    {
                        diffMessageSprite3.Visible = false;
                        diffMessageSprite4.Visible = false;
                        diffMessageSprite5.Visible = false;
                        // Hides the difficulty hints before leaving; clearing showDiffMessage
                        // stops Update from showing them again.
                        showDiffMessage = false;
                                    // Every mode builds the same LevelScreen with its own
                                    // LevelRule. Multiples is the only branch without a trial-mode
                                    // check, so in trial mode any other selection falls through
                                    // and nothing starts.
                                    if (gameTypeME.value == (int)GameModes.Factors && !Guide.IsTrialMode)
                                    {
                                        TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                                        new LevelScreen("game", new LevelRule(GameModes.Factors, difficultyME.value), 3, new TestOverheadGame.Misc.Score(difficultyME.value), 0);
                                        // Passing 3 takes the third screen from the end of
                                        // Engine.ScreenCollection and moves it to the end.
                                        levelScreenBeneathTopScreen(3);
                                    }
                                    else if (gameTypeME.value == (int)GameModes.Multiples)
                                    {
                                        TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                                        new LevelScreen("game", new LevelRule(GameModes.Multiples, difficultyME.value), 3, new TestOverheadGame.Misc.Score(difficultyME.value), 0);
                                        levelScreenBeneathTopScreen(3);
                                    }
                                    else if (gameTypeME.value == (int)GameModes.Equality && !Guide.IsTrialMode)
                                    {
                                        TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                                        new LevelScreen("game", new LevelRule(GameModes.Equality, difficultyME.value), 3, new TestOverheadGame.Misc.Score(difficultyME.value), 0);
                                        levelScreenBeneathTopScreen(3);
                                    }
                                    else if (gameTypeME.value == (int)GameModes.Inequality && !Guide.IsTrialMode)
                                    {
                                        TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                                        new LevelScreen("game", new LevelRule(GameModes.Inequality, difficultyME.value), 3, new TestOverheadGame.Misc.Score(difficultyME.value), 0);
                                        levelScreenBeneathTopScreen(3);
                                    }
                                    else if (gameTypeME.value == (int)GameModes.Primes && !Guide.IsTrialMode)
                                    {
                                        TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                                        new LevelScreen("game", new LevelRule(GameModes.Primes, difficultyME.value), 3, new TestOverheadGame.Misc.Score(difficultyME.value), 0);
                                        levelScreenBeneathTopScreen(3);
                                    }
                    }
                }
                // A separate check of the same press. Each of the three blocks tests a different
                // selectedEntry value, so at most one of them acts.
                if ((keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A)))
                {
                    if (selectedEntry == 3)
                    {
                        new GameOverScreen("highScoresScreen", "High Scores", true, "Content/sound/music/Press_Start", 0, 0, "",0);
                        // Here 2 moves the second screen from the end to the end of the
                        // collection.
                        levelScreenBeneathTopScreen(2);
                    }
                }
                if ((keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A)))
                {
                    if (selectedEntry == 4)
                    {
                        new OptionsScreen("options", "Options", true);
                        levelScreenBeneathTopScreen(2);
                    }
                }
               
                base.handleInput();
            }
        }

        /// <summary>
        /// Moves one screen in Engine.ScreenCollection to the end: the element num places from the
        /// end is read, removed and appended. For example, with five screens and num 3, the screen
        /// at index 2 ends up last and the two after it each move down one place. num must be
        /// between 1 and Count, or ElementAt throws.
        /// </summary>
        private void levelScreenBeneathTopScreen(int num)
        {
            Screen temp = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num);
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num));
            Engine.ScreenCollection.Add(temp);
        }

        public override void Update()
        {
            // This branch needs trial mode, at least one signed-in gamer, and a gamer at the
            // last-used controller's index who is allowed to buy content. Only then does the
            // marketplace open for that controller.
            if (GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.X) && Guide.IsTrialMode
                && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[GamepadDevice.getLastControllerInputFrom()]
                != null && Gamer.SignedInGamers[GamepadDevice.getLastControllerInputFrom()].Privileges.AllowPurchaseContent)
            {
                try
                {
                    Guide.ShowMarketplace(GamepadDevice.getLastControllerInputFrom());
                }
                catch (GamerPrivilegeException)
                {
                    // If the marketplace call throws GamerPrivilegeException, the sign-in guide
                    // opens instead, with one pane and online profiles only.
                    Guide.ShowSignIn(1, true);
                }
            }
            else if (GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.X) && Guide.IsTrialMode)
            {
                // Reached when X is pressed in trial mode but the first branch failed. Sign-in
                // opens when no gamer is signed in at that index or the gamer there may not buy
                // content.
                if (Gamer.SignedInGamers[GamepadDevice.getLastControllerInputFrom()] != null && 
                    !Gamer.SignedInGamers[GamepadDevice.getLastControllerInputFrom()].Privileges.AllowPurchaseContent 
                    || Gamer.SignedInGamers[GamepadDevice.getLastControllerInputFrom()] == null)
                {
                    Guide.ShowSignIn(1, true);
                }
            }


            // Visibility is recomputed every frame, so the buy sprite disappears as soon as trial
            // mode ends.
            if (Guide.IsTrialMode)
            {
                buySprite.Visible = true;
            }
            else
            {
                buySprite.Visible = false;
            }
            // In trial mode, game-type values 1 through 4 show the second buy sprite and disable
            // Start Game; value 0 stays playable.
            if (Guide.IsTrialMode && gameTypeME.value <= 4 && gameTypeME.value >0)
            {
                buySprite2.Visible = true;
                startGameME.enabled = false;
            }
            else
            {
                buySprite2.Visible = false;
                startGameME.enabled = true;
            }
            // One hint per difficulty: value 2 shows diffMessageSprite3, 3 shows
            // diffMessageSprite4 and 4 shows diffMessageSprite5. Lower values show none, and all
            // three stay hidden once showDiffMessage is false.
            if (difficultyME.value == 2 && showDiffMessage == true)
            {
                diffMessageSprite3.Visible = true;
            }
            else
            {
                diffMessageSprite3.Visible = false;
            }
            if (difficultyME.value == 3 && showDiffMessage == true)
            {
                diffMessageSprite4.Visible = true;
            }
            else
            {
                diffMessageSprite4.Visible = false;
            }
            if (difficultyME.value == 4 && showDiffMessage == true)
            {
                diffMessageSprite5.Visible = true;
            }
            else
            {
                diffMessageSprite5.Visible = false;
            }
            base.Update();
        }
    }
}
