/*
 * Shows the game-over screen with a high score table that is kept as XML through an EasyStorage
 * shared save device. The constructor switches to the credits song and prompts for a save device.
 * When a device is selected, OnDeviceSelected creates a default table file if none exists, loads
 * it, checks the finishing score and draws the table. A qualifying score opens the Guide name
 * keyboard, either at once or from Update once the Guide is free, and nameEnteredFromGuide then
 * inserts the entry, saves and redraws. Pressing Enter or A drops the save device and builds the
 * setup and title screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Innovation;
using InnovationEngine.Framework.GameScreens;
using System.Xml.Serialization;
using EasyStorage;
using Microsoft.Xna.Framework.GamerServices;
using TestOverheadGame.Misc;
using TestOverheadGame.Entities;
using TestOverheadGame;
using TestOverheadGame.Entities.EnemyEntities;
using TestOverheadGame.Entities.Enemies;
using InnovationEngine.Components.Objects2D;

namespace TestOverheadGame.Screens
{
    class GameOverScreen : MenuScreen
    {
        /// <summary>
        /// File name inside storage container "a"; the save, the load and the existence check all
        /// use this name.
        /// </summary>
        public readonly string HighScoresFilename = "highscores.xml";

        bool isScreenNowActive = false;

        /// <summary>
        /// Holds the table slot just written by SaveNewHighScore, and is put back to -1 once the
        /// table has been redrawn.
        /// </summary>
        public int newHighScoreIndex = -1;

        /// <summary>
        /// Starts as a fresh object that LoadHighScores replaces, and OnDeviceSelected treats a
        /// Score[0] of 0 as a table that has not been filled yet.
        /// </summary>
        public HighScoreData highScoreData = new HighScoreData();

        /// <summary>
        /// Set by checkForNewHighScore when the Guide is already showing, so that Update can open
        /// the name keyboard once the Guide has closed.
        /// </summary>
        bool needRecordHighScore = false;

        /// <summary>
        /// currentLevel is written to the table one higher than it is passed in, so a value of 0 is
        /// stored and shown as level 1.
        /// </summary>
        int score, currentLevel;
        string enteredName, gameMode;
        /// <summary>
        /// Stored as given but shown one higher, so a diff of 4 reads "Difficulty: 5".
        /// </summary>
        int diff;

        // The XmlSerializer for the HighScores class.
        readonly XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
        Sprite backgroundSprite;
        SpriteFont defaultFont2;

        /// <summary>
        /// Every setting is stored before launchStorageDevice runs, because a later device
        /// selection writes the score, level, mode and difficulty into the table.
        /// </summary>
        public GameOverScreen(String name, String menuTitleIn, bool slideTextIn, 
            String songTitle, int score, int currentLevel, string gameMode, int diff) : 
            base(name,menuTitleIn,slideTextIn)
        {
            this.diff = diff;
            this.gameMode = gameMode;

            BlocksDraw = true;
            BlocksUpdate = true;

            new MenuEntry("Push A To Return",
                MenuEntry.ToggleTypes.NONE,
                new Vector2(785, 200),
                TOGGlobalGameState.toggleChangeSFX,
                TOGGlobalGameState.buttonClickSFX,
                this);

            this.score = score;
            this.currentLevel = currentLevel;

            backgroundSprite = new Sprite(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y,
                TOGGlobalGameState.gameBackground, this);
            backgroundSprite.DrawOrder = 100;

            // Stops whatever is playing and selects the credits song; playMusic then plays it only
            // when musicOnOff is true and otherwise stops the player.
            TOGGlobalGameState.stopMusic();
            TOGGlobalGameState.setCreditsSong();
            TOGGlobalGameState.stopMusic();
            TOGGlobalGameState.playMusic();


            defaultFont2 = TOGGlobalGameState.defaultFont2;

            // Only starts the device prompt; the table is loaded and shown after DeviceSelected
            // fires.
            launchStorageDevice();
        }


        public override void Update()
        {
            // If needRecordHighScore is not false,
            // then don't process input and show the guide.

            if (needRecordHighScore && Guide.IsVisible == false)
            {

                // The flag is cleared only after the keyboard has been opened, so while the Guide
                // stays visible this check repeats each frame.
                Guide.BeginShowKeyboardInput(GamepadDevice.getLastControllerInputFrom(), "Enter your name", "", "",
                    new AsyncCallback(nameEnteredFromGuide), "dontcare");

                needRecordHighScore = false;
            }

            base.Update();
        }

        public override void handleInput()
        {
            // Input is handled only while ScreenCollection holds fewer than three screens;
            // otherwise even base.handleInput is skipped.
            if (Engine.ScreenCollection.Count < 3)
            {

                if (keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {
                    // If the Guide is visible, then input should not be processed.
                    if (Guide.IsVisible == false)
                    {
                        // The save device is dropped from the game, so the next game over builds a
                        // fresh SharedSaveDevice and loads the table again.
                        Engine.gameReference.Components.Remove(TOGGlobalGameState.mySaveDevice);
                        TOGGlobalGameState.mySaveDevice = null;
                        TOGGlobalGameState.stopMusic();
                        // If each of these constructors appends its screen to ScreenCollection,
                        // the entry three from the end is the one that stood just before the two
                        // new screens.
                        new GameSetupScreen("gameSetupScreen", "Game Setup", true, true);
                        new TitleScreen("titleSetupScreen", "", false, "Content/sound/music/mrrogers_poser");

                        // That entry is removed and added again, so it ends up last, after the two
                        // new screens.
                        Screen holdDisplay = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3);

                        Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 3));

                        Engine.ScreenCollection.Add(holdDisplay);
                    }
                }

                base.handleInput();
            }
        }

        /// <summary>
        /// High score data format
        /// </summary>
        private void SerializeHighScores(Stream stream)
        {
            serializer.Serialize(stream, highScoreData);
        }

        /// <summary>
        /// High score data format
        /// </summary>
        private void DeserializeHighScores(Stream stream)
        {
            highScoreData = serializer.Deserialize(stream) as HighScoreData;
        }

        /// <summary>
        /// Writes to the hard drive
        /// </summary>
        public void SaveHighScores(string filename)
        {
            // EasyStorage calls SerializeHighScores with the open file stream, and highScoreData
            // is written as XML to the "a" container.
            TOGGlobalGameState.mySaveDevice.Save("a", filename, SerializeHighScores);

            TOGGlobalGameState.mySaveDevice.FileExists("a", filename);
        }

        /// <summary>
        /// Reads from the hard drive
        /// </summary>
        public void LoadHighScores(string filename)
        {
            // When this succeeds, DeserializeHighScores replaces highScoreData with the object read
            // from the file, and the default table built before it is discarded.
            TOGGlobalGameState.mySaveDevice.Load("a", filename, DeserializeHighScores);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Writes ten default entries in descending score order, but only when the file is missing;
        /// an existing file is left as it is. Both score searches stop at the first lower score, so
        /// they rely on this order.
        /// </summary>
        private void initFileIfNeeded()
        {
            if (TOGGlobalGameState.mySaveDevice.FileExists("a", HighScoresFilename) == false)
            {
                highScoreData.PlayerName[0] = "QWE";
                highScoreData.Level[0] = 5;
                highScoreData.Score[0] = 20000;
                highScoreData.Difficulty[0] = 4;
                highScoreData.GameMode[0] = "Equality";

                highScoreData.PlayerName[1] = "RTY";
                highScoreData.Level[1] = 5;
                highScoreData.Score[1] = 18000;
                highScoreData.Difficulty[1] = 4;
                highScoreData.GameMode[1] = "Inequality";

                highScoreData.PlayerName[2] = "UI2";
                highScoreData.Level[2] = 5;
                highScoreData.Score[2] = 11300;
                highScoreData.Difficulty[2] = 4;
                highScoreData.GameMode[2] = "Factors";

                highScoreData.PlayerName[3] = "PAF";
                highScoreData.Level[3] = 3;
                highScoreData.Score[3] = 6500;
                highScoreData.Difficulty[3] = 3;
                highScoreData.GameMode[3] = "Primes";

                highScoreData.PlayerName[4] = "DGH";
                highScoreData.Level[4] = 2;
                highScoreData.Score[4] = 2500;
                highScoreData.Difficulty[4] = 1;
                highScoreData.GameMode[4] = "Factors";

                highScoreData.PlayerName[5] = "LMN";
                highScoreData.Level[5] = 1;
                highScoreData.Score[5] = 500;
                highScoreData.Difficulty[5] = 1;
                highScoreData.GameMode[5] = "Primes";

                highScoreData.PlayerName[6] = "AAA";
                highScoreData.Level[6] = 1;
                highScoreData.Score[6] = 300;
                highScoreData.Difficulty[6] = 1;
                highScoreData.GameMode[6] = "Equality";

                highScoreData.PlayerName[7] = "VWX";
                highScoreData.Level[7] = 1;
                highScoreData.Score[7] = 275;
                highScoreData.Difficulty[7] = 1;
                highScoreData.GameMode[7] = "Multiples";

                highScoreData.PlayerName[8] = "BBB";
                highScoreData.Level[8] = 1;
                highScoreData.Score[8] = 150;
                highScoreData.Difficulty[8] = 1;
                highScoreData.GameMode[8] = "Factors";

                highScoreData.PlayerName[9] = "YOP";
                highScoreData.Level[9] = 1;
                highScoreData.Score[9] = 120;
                highScoreData.Difficulty[9] = 1;
                highScoreData.GameMode[9] = "Equality";

                // Saved at once, so the LoadHighScores call that follows in OnDeviceSelected reads
                // these defaults back from the file.
                SaveHighScores(HighScoresFilename);
            }
        }
        /// <summary>
        /// Takes the shared texture and menu font, so TOGGlobalGameState.loadAllContent must have
        /// run first.
        /// </summary>
        public override void LoadContent()
        {
            blankTexture = TOGGlobalGameState.blankTexture;
            defaultFont = TOGGlobalGameState.menuFont;
        }


        /// <summary>
        /// The table runs from highest to lowest, so the first slot holding a lower score is where
        /// the new score belongs. With the defaults, a score of 7000 fails against 20000, 18000 and
        /// 11300 and lands at index 3, above 6500. A score equal to a stored one does not beat it
        /// and goes below it.
        /// </summary>
        private void checkForNewHighScore()
        {
            // If it qualifies for the high score table,
            // then this will be nonnegative.
            int index = -1;

            for (int i = 0; i < highScoreData.Count; i++)
            {
                // Find the first high score that our score is greater than.
                if (score > highScoreData.Score[i])
                {
                    index = i;
                    break;
                }
            }

            // High score without name
            if (index > -1)
            {
                // We need to show the guide to get someone's name.
                // The game should not be partially updated while the guide is visible,
                // so set a flag and we'll do the real work in our Update method.
                if (Guide.IsVisible == false )
                {
                    Guide.BeginShowKeyboardInput(GamepadDevice.getLastControllerInputFrom(), "Enter your name", "", "",
                        new AsyncCallback(nameEnteredFromGuide), "dontcare");
                }
                else
                {
                    needRecordHighScore = true;
                }
            }
        }

        private void launchStorageDevice()
        {
            SharedSaveDevice dev = new SharedSaveDevice();
            // A device left by a screen that was not closed with Enter (gamepad B) leaves too.
            Engine.gameReference.Components.Remove(TOGGlobalGameState.mySaveDevice);
            Engine.gameReference.Components.Add(dev);
            // OnDeviceSelected reaches the device through TOGGlobalGameState.mySaveDevice, so that
            // field must point at dev by the time DeviceSelected is raised.
            dev.DeviceSelected += (s, e) => OnDeviceSelected();
            // Cancelling the selector or losing the device is answered with a silent response.
            dev.DeviceSelectorCanceled += (s, e) => e.Response = SaveDeviceEventResponse.Silent;
            dev.DeviceDisconnected += (s, e) => e.Response = SaveDeviceEventResponse.Silent;


            dev.PromptForDevice();
            
            
            TOGGlobalGameState.mySaveDevice = dev;
        }

        /// <summary>
        /// Save that high score
        /// </summary>
        private void SaveNewHighScore()
        {

            // The slot is searched again here with the same rule as checkForNewHighScore, against
            // the table as it stands when the name arrives.
            int index = -1;

            for (int i = 0; i < highScoreData.Count; i++)
            {
                // Find the first high score that our score is greater than.
                if (score > highScoreData.Score[i])
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                newHighScoreIndex = index;

                // Add in the new one, shifting the ones after it.
                for (int i = highScoreData.Count - 1; i > index; i--)
                {
                    // Entries move down one slot, working from the bottom up, so the last entry
                    // falls off. With index 3 and Count 10, slot 9 takes slot 8, and so on down to
                    // slot 4 taking slot 3; slot 3 then takes the new entry.
                    highScoreData.PlayerName[i] = highScoreData.PlayerName[i - 1];
                    highScoreData.Score[i] = highScoreData.Score[i - 1];
                    highScoreData.Level[i] = highScoreData.Level[i - 1];
                    highScoreData.Difficulty[i] = highScoreData.Difficulty[i - 1];
                    highScoreData.GameMode[i] = highScoreData.GameMode[i - 1];
                }
                highScoreData.PlayerName[index] = enteredName;
                highScoreData.Score[index] = score;
                highScoreData.Level[index] = currentLevel + 1;
                highScoreData.GameMode[index] = gameMode;
                highScoreData.Difficulty[index] = diff;

                SaveHighScores(HighScoresFilename);
            }
        }

        /// <summary>
        /// Receives the keyboard Guide result. A null name leaves the table and the display
        /// unchanged.
        /// </summary>
        private void nameEnteredFromGuide(IAsyncResult result)
        {
            
            enteredName = Guide.EndShowKeyboardInput(result);

            // If saving or redrawing throws, this method stops there and does not rethrow.
            try
            {
                if (enteredName != null)
                {
                    SaveNewHighScore();
                    displayNewHighScores();

                    newHighScoreIndex = -1;
                }
            }
            catch (System.Exception e)
            {

            }
        }


        /// <summary>
        /// Hides and disables every GameText component on this screen, then adds one new centred
        /// line for each table slot.
        /// </summary>
        private void displayNewHighScores()
        {
            // Delete old score text
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is GameText)
                {
                    components[i].DisableComponent();
                    components[i].Visible = false;
                }
            }
            for (int i = 0; i < highScoreData.Count; i++)
            {
                // Names longer than three characters are cut to three in highScoreData itself, so
                // a later save writes the shortened name.
                if(highScoreData.PlayerName[i].Length > 3)
                {
                    highScoreData.PlayerName[i] = highScoreData.PlayerName[i].Substring(0, 3);
                }
                string nextScore = highScoreData.PlayerName[i] + " / Score: " + highScoreData.Score[i] + " / Level:"
                    + highScoreData.Level[i] + " / Mode: " + highScoreData.GameMode[i] + " / Difficulty: " + (highScoreData.Difficulty[i] + 1);

                // The line is centred using the width measured with defaultFont2, the font it is
                // drawn with.
                GameTextBlue scoreLine = new GameTextBlue((int)(Engine.VirtualResolution.X / 2) - (int)defaultFont2.MeasureString(nextScore).X / 2, 300 + i * 60, nextScore,
                    defaultFont2, this);
                // Rows sit 60 units apart starting at y 300, so slot 9 is drawn at 840. They draw
                // above the background, whose order is 100.
                scoreLine.DrawOrder = 1000;
            }
            backgroundSprite.DrawOrder = 100;
        }

        /// <summary>
        /// Loads only when the name of ScreenCollection[1] starts with "Game Over" or "highScore".
        /// A name of at least nine characters gives its first nine, so "Game Over Screen" gives
        /// "Game Over". A shorter name leaves buffer empty, and nothing loads.
        /// </summary>
        private void OnDeviceSelected()
        {
            string buffer = "";

            if (Engine.ScreenCollection[1].name.Length > 8)
            {
                buffer = Engine.ScreenCollection[1].name.Substring(0,9);

            }

            if (buffer.Equals("Game Over") || buffer.Equals("highScore"))
            {
                // A Score[0] of 0 means this object has not been filled yet, so a second selection
                // does not load and check the score again.
                if (highScoreData.Score[0] == 0)
                {
                    try
                    {

                        // Order matters: the file is created if missing before it is loaded, and
                        // the score is checked against the loaded table before the table is drawn.
                        initFileIfNeeded();
                        LoadHighScores(HighScoresFilename);
                        checkForNewHighScore();
                        displayNewHighScores();
                    }

                    catch (System.Exception e)
                    {
                    }
                
                }
            }   
        }
    }
}
