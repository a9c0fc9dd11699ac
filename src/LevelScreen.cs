namespace TestOverheadGame
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Innovation;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using System.Collections.Concurrent;
    using TestOverheadGame.Misc;
    using TestOverheadGame.Entities.Enemies;
    using InnovationEngine.Framework.GameScreens;
    using InnovationEngine.Components.Objects2D;

    /// <summary>
    /// The main level screen in which all the gameplay logic occurs.
    /// </summary>
    internal class LevelScreen : GameScreen
    {
        //background section reference
        private Sprite colorBackgroundSection;

        /// <summary>
        /// A lock that is used to prevent input handling for the player if certain conditions are met.
        /// </summary>
        private bool lockInputHandling = false;

        /// <summary>
        /// The enemy spawner reference.
        /// </summary>
        public EnemySpawner enemySpawner;

        /// <summary>
        /// The game grid.
        /// </summary>
        private Grid gameGrid;

        /// <summary>
        /// The player for this level.
        /// </summary>
        private Player testChar;

        /// <summary>
        /// The level end sound effect.
        /// </summary>
        SoundEffect levelEndSFX;

        /// <summary>
        /// The all levels end sound effect.
        /// </summary>
        SoundEffect allLevelEndSFX;

        /// <summary>
        /// The respawn sound effect.
        /// </summary>
        SoundEffect respawnSFX;

        /// <summary>
        /// The HUD that goes with this level.
        /// </summary>
        private TestOverheadGameHUD testOverheadGameHUD;

        /// <summary>
        /// The current level number.
        /// </summary>
        public int levelNum;

        /// <summary>
        /// Bool to indicate if this screen is the active one.
        /// </summary>
        private bool isScreenNowActive;

        /// <summary>
        /// Score object.
        /// </summary>
        Score score;

        //level background object
        private LevelBackground levelBackground;

        //bool to indicate if the game over screen was initialized
        bool gameOverFlag;

        /// <summary>
        /// The number of lives.
        /// </summary>
        private int numLives;

        //Intialize this level.
        public LevelScreen(string name, LevelRule levelRuleIn, int numLives, Score score, int levelNum)
            : base(name)
        {
            this.levelNum = levelNum;

            this.score = score;

            TOGGlobalGameState.setGameSong();

            TOGGlobalGameState.stopMusic();

            TOGGlobalGameState.playMusic();

            // Parented to the first screen in the collection, not to this screen. DrawOrder -1
            // draws it behind other components.
            colorBackgroundSection = new Sprite(460, 52, 1020, 1010, "Content/cornflowerBlue", Innovation.Engine.ScreenCollection.ElementAt(0));

            colorBackgroundSection.DrawOrder = -1;
            
            this.numLives = numLives;

            // A 7-wide grid, matching the 0 to 6 bounds used by EnemyStraightMover.
            gameGrid = new Grid(7, 5f, levelRuleIn, TOGGlobalGameState.grid7x7, this);

            // The player starts at cell (0, 0) at 70x70, carrying the lives passed in from the
            // previous level.
            testChar = new Player(new PlayerMunchCallBack(playerMunch), gameGrid, numLives, 0, 0, 70, 70, "Content/gameArt/player/playerAnimation", this);

            testChar.LoadContent();

            //draw the test overhead game HUD
            testOverheadGameHUD = new TestOverheadGameHUD("gameHUD " + levelNum, levelRuleIn, numLives);

            // Shows the score carried over from the previous level right away.
            testOverheadGameHUD.updateScore(score.getScore());

            enemySpawner = new EnemySpawner(levelRuleIn.Difficulty, levelNum, this.gameGrid, this);

            // Stored globally so code outside this screen can reach the current spawner.
            TOGGlobalGameState.enemySpawner = this.enemySpawner;

            levelBackground = new LevelBackground(0, 0, TOGGlobalGameState.backgroundTemplate, this);

            levelEndSFX = TOGGlobalGameState.levelFinish2;

            allLevelEndSFX = TOGGlobalGameState.levelFinish1;

            respawnSFX = TOGGlobalGameState.respawnSFX;

            //get the reference to the level screen
            TOGGlobalGameState.levelScreenRef = Innovation.Engine.ScreenCollection[Innovation.Engine.ScreenCollection.Count - 2];

            //get the reference to the level screen's HUD
            TOGGlobalGameState.levelScreenHUDRef = Innovation.Engine.ScreenCollection[Innovation.Engine.ScreenCollection.Count - 1];
        }

        /// <summary>
        /// Loads the textures for this screen.  Although MenuScreenComponent does not require manual
        /// loading of content, we provide this method if individual components wish to override it.
        /// </summary>
        public override void LoadContent()
        {
            //set the blank texture to the global blank texture singlar instane
            this.blankTexture = TOGGlobalGameState.blankTexture;

            //set the default font to the global menu font singular instance
            this.defaultFont = TOGGlobalGameState.menuFont;
        }

        /// <summary>
        /// Called when the player presses A button, as defined in the playerMunch event handler. Determines what the player does when he presses A on a grid gell.
        /// </summary>
        private void playerMunch(PlayerMunchEventArgs e)
        {
            //if the player is not munching at empty space
            if (!gameGrid.GridValues[(int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y].Text.Equals("") && lockInputHandling == false)
            {
                //do the math to determine if the player pressed the correct grid cell
                bool isCorrectCellPressed = gameGrid.doMathAtCell((int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y);

                //if the correct cell is not pressed
                if (isCorrectCellPressed == false)
                {
                    //decrement the player's lives
                    testChar.decreasePlayerLives();

                    //play the not munch sound
                    testChar.playBadMunchSFX();

                    //delete a life from hud
                    testOverheadGameHUD.deleteLifeFromHud();

                    //break score streak
                    score.breakScoreStreak();

                    //playa a life frown animation
                    testOverheadGameHUD.playLifeFrownAnimation();

                    //set the player frame to play to an unhappy frame
                    testChar.frameToPlay = (int)Player.PlayerFrames.Sad;

                    //if the player is out of lives
                    if (testChar.PlayerLives < 0 && lockInputHandling == false)
                    {
                        // Set before any screen is created so further munches and the second lose
                        // branch do nothing this level.
                        lockInputHandling = true;

                        //make the enemy spawner no longer spawn enemies
                        enemySpawner.doNotUpdate = true;

                        //remvoe all the enemies of the enemy spawner list
                        for(int i = 0; i < enemySpawner.EnemyList.listOfComponents.Count - 1; i++)
                        {
                            //turn off visibility forehand
                            enemySpawner.EnemyList.listOfComponents[i].Visible = false;
                        }

                        // Visibility is turned off first, then the list is emptied.
                        enemySpawner.EnemyList.removeAll();

                        //go to the lose one life screen
                        if (gameGrid.LevelRule.GameMode.Equals(GameModes.Primes))
                        {
                            // Primes levels show the cell's text and the incorrect message only.
                            // Other modes also append NumberToMatch.
                            new Screens.LoseLifeInfoScreen(true, score.getScore(), levelNum, gameGrid.GridValues[(int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y].Text + " " + gameGrid.LevelRule.getMessageForIncorrect(), gameGrid.getGameMode().ToString(), gameGrid.LevelRule.Difficulty);
                        }

                        else
                        { 
                            // true marks this as the final lost life.
                            new Screens.LoseLifeInfoScreen(true, score.getScore(), levelNum, gameGrid.GridValues[(int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y].Text + " " + gameGrid.LevelRule.getMessageForIncorrect() + " " + gameGrid.LevelRule.NumberToMatch, gameGrid.getGameMode().ToString(), gameGrid.LevelRule.Difficulty);
                        }
                    }

                    //otherwise the player still have lives left and has not lost this level yet
                    else
                    {
                        //if we are not locked on handling input
                        if (lockInputHandling == false)
                        {
                            //go to the lose one life screen normally now
                            if (gameGrid.LevelRule.GameMode.Equals(GameModes.Primes))
                            {
                                // false: a life was lost but play continues on this level.
                                new Screens.LoseLifeInfoScreen(false, score.getScore(), levelNum, gameGrid.GridValues[(int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y].Text + " " + gameGrid.LevelRule.getMessageForIncorrect(), gameGrid.getGameMode().ToString(), gameGrid.LevelRule.Difficulty);
                            }

                            else
                            {
                                new Screens.LoseLifeInfoScreen(false, score.getScore(), levelNum, gameGrid.GridValues[(int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y].Text + " " + gameGrid.LevelRule.getMessageForIncorrect() + " " + gameGrid.LevelRule.NumberToMatch, gameGrid.getGameMode().ToString(), gameGrid.LevelRule.Difficulty);
                            }
                        }
                    }
                }

                //otherwise the cell entered is correct
                else
                {
                    //remove the cell data from the grid cell that was pressed
                    gameGrid.removeCellData((int)e.playerPosOnGrid.X, (int)e.playerPosOnGrid.Y);

                    //play the good munch sfx
                    testChar.playGoodMunchSFX();

                    //increase the score
                    score.increaseScore();

                    //player a life cheer animation
                    testOverheadGameHUD.playLifeCheerAnimation();

                    // The HUD score is refreshed only after increaseScore, so it shows the new
                    // total.
                    testOverheadGameHUD.updateScore(score.getScore());

                    //if the level is completed
                    if (gameGrid.isLevelCompleted())
                    {
                        //if there still are levels left to play
                        if (levelNum < 4)
                        {
                            // The lock makes sure only one next level is built, even if this code
                            // runs again.
                            if(lockInputHandling == false)
                            {
                                lockInputHandling = true;

                                //make the enemy spawner no longer spawn enemies
                                enemySpawner.doNotUpdate = true;

                                //remvoe all the enemies of the enemy spawner list
                                for (int i = 0; i < enemySpawner.EnemyList.listOfComponents.Count - 1; i++)
                                {
                                    //turn off visibility forehand
                                    enemySpawner.EnemyList.listOfComponents[i].Visible = false;
                                }

                                // Enemies are cleared before the next LevelScreen is built,
                                // because the global spawner reference is overwritten there.
                                enemySpawner.EnemyList.removeAll();

                                //remember the number of lives that was remaining
                                numLives = testChar.PlayerLives;

                                //go to the next level
                                new LevelScreen("game " + levelNum, new LevelRule(gameGrid.getGameMode(), gameGrid.getLevelDifficulty()), numLives, new Score(score, levelNum + 1, gameGrid.LevelRule.Difficulty), ++levelNum);

                                //safety remove the 2 screens for basic level screens which are the
                                //hud and the actual computer AI game
                                //the old level screen
                                Screen oldLevelScreen = Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 4);

                                // Arguments are evaluated left to right: the name uses the old
                                // levelNum, Score gets old+1, and ++levelNum passes old+1 while
                                // also changing this field. The new level and its HUD are then the
                                // last two screens: [oldLevel, oldHUD, newLevel, newHUD]. This
                                // step moves oldLevel, at Count-4, to the end.
                                Innovation.Engine.ScreenCollection.Remove(Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 4));

                                Innovation.Engine.ScreenCollection.Add(oldLevelScreen);

                                //the old HUD screen
                                Screen oldHudScreen = Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 4);

                                // Now oldHUD is at Count-4. Moving it gives [newLevel, newHUD,
                                // oldLevel, oldHUD], so the old pair ends on top of the new one.
                                Innovation.Engine.ScreenCollection.Remove(Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 4));

                                Innovation.Engine.ScreenCollection.Add(oldHudScreen);

                                // Disabled so the old pair stops acting while it stays in the
                                // collection.
                                testOverheadGameHUD.Disable();

                                //play the level end sound effect
                                levelEndSFX.Play();

                                //stop this current level screen from doing updates in the next frame
                                this.Disable();

                                //remove all enemies
                                this.enemySpawner.EnemyList.listOfComponents.Clear();

                                //set the enemy list to null
                                this.enemySpawner.EnemyList.listOfComponents = null;

                                //set the enemy list to null
                                this.enemySpawner.EnemyList = null;

                                // With the spawner null, Update skips both enemy blocks for this
                                // old screen.
                                this.enemySpawner = null;
                            }
                        }

                        //otherwise its the last level and the player beat all the levels
                        else
                        {
                            //do an extra removal of all the enemies
                            //make the enemy spawner no longer spawn enemies
                            enemySpawner.doNotUpdate = true;

                            //remvoe all the enemies of the enemy spawner list
                            for (int i = 0; i < enemySpawner.EnemyList.listOfComponents.Count - 1; i++)
                            {
                                //turn off visibility forehand
                                enemySpawner.EnemyList.listOfComponents[i].Visible = false;
                            }

                            enemySpawner.EnemyList.removeAll();

                            //play the way to go sound effect
                            allLevelEndSFX.Play();

                            //go to the game over screen
                            toGameOverScreen();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes to the Game Over Screen and indicates to it the score that the player obtained during the entire game episode.
        /// </summary>
        private void toGameOverScreen()
        {
            //lock this
            lockInputHandling = true;

            // Music stops before the game over screen is built, so that screen can start its own
            // song.
            TOGGlobalGameState.stopMusic();

            //change the screen
            new Screens.GameOverScreen("Game Over", "Game Over", true, "Content/sound/music/Press_Start", score.getScore(), levelNum, gameGrid.getGameMode().ToString(), gameGrid.LevelRule.Difficulty);

            //the level screen
            Screen levelScreen = Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 3);

            // The game over screen adds one screen, giving [level, HUD, gameOver]. Moving the
            // screen at Count-3 to the end gives [HUD, gameOver, level].
            Innovation.Engine.ScreenCollection.Remove(Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 3));

            Innovation.Engine.ScreenCollection.Add(levelScreen);

            //the level's HUD screen
            Screen hudScreen = Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 3);

            // Moving the screen at Count-3 again gives [gameOver, level, HUD].
            Innovation.Engine.ScreenCollection.Remove(Innovation.Engine.ScreenCollection.ElementAt(Innovation.Engine.ScreenCollection.Count - 3));

            Innovation.Engine.ScreenCollection.Add(hudScreen);

            testOverheadGameHUD.Disable();

            //stop this current level screen from doing updates in the next frame
            this.Disable();

            //remove all enemies
            this.enemySpawner.EnemyList.listOfComponents.Clear();

            //set the enemy list to null
            this.enemySpawner.EnemyList.listOfComponents = null;

            //set the enemy list to null
            this.enemySpawner.EnemyList = null;

            // This is reached from Update's enemy loop, which breaks right after; Update only
            // re-reads enemySpawner after an explicit null check.
            this.enemySpawner = null;
        }

        /// <summary>
        /// Updates this object.
        /// </summary>
        public override void Update()
        {
            //base update
            base.Update();

            //if the enemy spawner is not null
            if (this.enemySpawner != null)
            {
                //update the enemy spawner
                enemySpawner.update();
            }

            //if the enemy spawner is not null
            if (this.enemySpawner != null)
            {
                // Runs on the same frame as the spawner update, so enemies it added are checked at
                // once.
                for (int i = 0; i < enemySpawner.EnemyList.listOfComponents.Count; i++)
                {                    
                    // A hit is counted when the centres of the player and the enemy match after
                    // rounding to one decimal place. needsRespawn keeps the same contact from
                    // being counted again before respawn.
                    Enemy entity = (Enemy)enemySpawner.EnemyList.listOfComponents[i];

                    //need rounding because floating point imprecision
                    if (Math.Round(entity.X + entity.Width / 2, 1) == Math.Round(testChar.X + testChar.Width / 2, 1) &&
                        Math.Round(entity.Y + entity.Height / 2, 1) == Math.Round(testChar.Y + testChar.Height / 2, 1) &&
                        testChar.needsRespawn == false)
                    {
                        //set player's respawn falg to true
                        testChar.needsRespawn = true;

                        //decrement the player's lives
                        testChar.decreasePlayerLives();

                        //play the not munch sound
                        testChar.playBadMunchSFX();

                        //delete a life from hud
                        testOverheadGameHUD.deleteLifeFromHud();

                        //break score streak
                        score.breakScoreStreak();

                        //playa a life frown animation
                        testOverheadGameHUD.playLifeFrownAnimation();

                        //if the player is out of lives
                        if (testChar.PlayerLives < 0)
                        {
                            //make the enemy spawner no longer spawn enemies
                            enemySpawner.doNotUpdate = true;

                            //remvoe all the enemies of the enemy spawner list
                            for (int z = 0; z < enemySpawner.EnemyList.listOfComponents.Count - 1; z++)
                            {
                                //turn off visibility forehand
                                enemySpawner.EnemyList.listOfComponents[z].Visible = false;
                            }

                            // The loop above leaves the last element visible, but removeAll still
                            // clears every enemy.
                            enemySpawner.EnemyList.removeAll();

                            // toGameOverScreen sets enemySpawner to null, so the loop must stop at
                            // once; the break below does this.
                            toGameOverScreen();

                            // This flag stops the respawn check below from reviving the player
                            // after game over.
                            gameOverFlag = true;

                            //exit loop
                            break;
                        }
                    }
                }
            }

            //if the player needs respawn and
            //theres no game over and player's position is clear of enemies
            //we are able to respawn
            if (testChar.needsRespawn == true && gameOverFlag == false && playerPosClearOfEnemies())
            {
                //set the player's respawn flag to false
                testChar.needsRespawn = false;

                //play the respawn sound
                respawnSFX.Play();
            }
        }

        /// <summary>
        /// Helper that returns a bool indicating if the player's position is free of enemies on the same
        /// grid position.
        /// </summary>
        private bool playerPosClearOfEnemies()
        {
            //for every enemy in the enemy spawner
            for (int i = 0; i < enemySpawner.EnemyList.listOfComponents.Count; i++)
            {
                //create a new instance of the current enemy
                Enemy enemy = (Enemy)enemySpawner.EnemyList.listOfComponents[i];

                //if the player's position on grid and the enemy's position on grid is
                //the same
                if (testChar.positionOnGrid.X == enemy.positionOnGrid.X &&
                    testChar.positionOnGrid.Y == enemy.positionOnGrid.Y)
                {
                    //return false saying the player's position is not free of enemies on the
                    //same grid position
                    return false;
                }
            }

            //otherwise return true saying the player's position is free of enemies on the
            //same grid position
            return true;
        }
    }

    /// <summary>
    /// A custom event argument for the playerMunch delegate.
    /// </summary>
    public class PlayerMunchEventArgs
    {
        /// <summary>
        /// The player's cell as (column, row). It is cast to int to index GridValues.
        /// </summary>
        public Vector2 playerPosOnGrid;

        public PlayerMunchEventArgs(Vector2 playerPosOnGridIn)
        {
            playerPosOnGrid = playerPosOnGridIn;
        }
    }
}
