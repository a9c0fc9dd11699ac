using Innovation;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TestOverheadGame.Entities;
using SpriteSheetRuntime;
using InnovationEngine.Components.Objects2D;
using EasyStorage;

namespace TestOverheadGame.Misc
{
    /// <summary>
    /// Global music, sounds, fonts, textures and screen references shared by every screen.
    /// loadAllContent must run before any of them is used.
    /// </summary>
    public static class TOGGlobalGameState
    {
        static public Song currentSong;
        static public Song pauseSong;
        static public Song menuSong;
        static public Song gameSong;
        static public Song creditsSong;
        static public SoundEffect levelFinish1;
        static public SoundEffect levelFinish2;
        static public SoundEffect respawnSFX;
        static public SpriteFont menuFont;
        static public SoundEffect troggleSFX;
        static public SoundEffect munchGoodSFX;
        static public SoundEffect munchBadSFX;
        static public SpriteSheet randomMoverEnemySpriteSheet;
        static public SpriteSheet straightMoverEnemySpriteSheet;
        static public SpriteSheet playerSpriteSheet;
        static public SoundEffect toggleChangeSFX;
        static public SoundEffect buttonClickSFX;
        static public SpriteFont defaultFont2;
        static public SpriteSheet animatedHUDSprite;
        static public Texture2D buy;
        static public Texture2D buy2;
        static public Texture2D diffMessage3;
        static public Texture2D diffMessage4;
        static public Texture2D diffMessage5;

        static public Texture2D gameBackground;
        static public Texture2D gameTitle;
        static public Texture2D grid7x7;
        static public Texture2D backgroundTemplate;
        static public Texture2D blankTexture;
        static public Texture2D credits;
        static public Texture2D howToPlay;



        static public Screen titleScreenRef;
        static public Screen gameSetupScreenRef;
        static public Screen levelScreenRef;
        static public Screen levelScreenHUDRef;
        static public Screen gameOverScreenRef;
        static public Screen highScoreScreenRef;

        /// <summary>
        /// Set from the menu. While it is false, playMusic stops playback and unPauseMusic does not
        /// resume it.
        /// </summary>
        static public bool musicOnOff = true;

        static public EnemySpawner enemySpawner;

        /// <summary>
        /// A 7 by 7 array of text cells for the number grid, filled by loadAllContent.
        /// </summary>
        static public GameText[,] gridValues = new GameText[7,7];

        static public SharedSaveDevice mySaveDevice;

        //========================================================
        // Music methods
        //=======================================================

        // Loads all of the music, sounds, fonts, sprite sheets and textures
        static public void loadAllContent()
        {
            gameSong = Engine.Content.Load<Song>("Content/sound/music/rinseRepeat");
            creditsSong = Engine.Content.Load<Song>("Content/sound/music/Press_Start_Credits");
            menuSong = Engine.Content.Load<Song>("Content/sound/music/mr_rogers_poser");
            levelFinish1 = Engine.Content.Load<SoundEffect>("Content/sound/sfx/levelFinish");
            levelFinish2 = Engine.Content.Load<SoundEffect>("Content/sound/sfx/levelFinish2");
            respawnSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/respawn");
            troggleSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/troggle");
            menuFont = Engine.Content.Load<SpriteFont>("Content/fonts/menufont");
            munchGoodSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/correct");
            munchBadSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/wrong");
            randomMoverEnemySpriteSheet = Engine.Content.Load<SpriteSheet>("Content/gameArt/enemies/enemy2/enemyRandomAnimation");
            straightMoverEnemySpriteSheet = Engine.Content.Load<SpriteSheet>("Content/gameArt/enemies/enemy1/enemyStraightAnimation");
            playerSpriteSheet = Engine.Content.Load<SpriteSheet>("Content/gameArt/player/playerAnimation");
            toggleChangeSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/pwhish37");
            buttonClickSFX = Engine.Content.Load<SoundEffect>("Content/sound/sfx/buttonClick");
            defaultFont2 = Engine.Content.Load<SpriteFont>("Content/menufont2");
            animatedHUDSprite = Engine.Content.Load<SpriteSheet>("Content/gameArt/player/playerAnimation");
            buy = Engine.Content.Load<Texture2D>("Content/buy");
            buy2 = Engine.Content.Load<Texture2D>("Content/buy2");
            gameBackground = Engine.Content.Load<Texture2D>("Content/GameBackground");
            gameTitle = Engine.Content.Load<Texture2D>("Content/GameTitle");
            grid7x7 = Engine.Content.Load<Texture2D>("Content/grid7x7");
            backgroundTemplate = Engine.Content.Load<Texture2D>("Content/backgroundTemplate");
            blankTexture = Engine.Content.Load<Texture2D>("Content/blank");
            howToPlay = Engine.Content.Load<Texture2D>("Content/HowToPlay");
            credits = Engine.Content.Load<Texture2D>("Content/Credits");
            diffMessage3 = Engine.Content.Load<Texture2D>("Content/difficulty3");
            diffMessage4 = Engine.Content.Load<Texture2D>("Content/difficulty4");
            diffMessage5 = Engine.Content.Load<Texture2D>("Content/difficulty5");

            // Initialize all the text as blank;
            for (int row = 0; row < 7; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    // The cells are created empty and attached to the first screen, so
                    // ScreenCollection must already hold a screen.
                    gridValues[row, col] = new GameText(0, 0, "", menuFont, Engine.ScreenCollection[0]);
                }
            }
        }
        // Switches the current song to the pause song
        static public void setPauseSong()
        {
            // pauseSong is never loaded in loadAllContent, so currentSong here is whatever has been
            // assigned to it elsewhere.
            currentSong = pauseSong;
        }

        // Switches the current song to the game song
        static public void setGameSong()
        {
            currentSong = gameSong;
        }

        // Switches the current song to the credits song
        static public void setCreditsSong()
        {
            currentSong = creditsSong;
        }

        // Switches the current song to the menu song
        static public void setMenuSong()
        {
            currentSong = menuSong;
        }

        // Checks to see if the music has been turned on at the main menu, and if it is,
        // play the current music. This method is used for switching between songs to
        // make sure that the music is supposed to be on.
        static public void playMusic()
        {
            if (musicOnOff == true)
            {
                MediaPlayer.Play(currentSong);
            }
            else
            {
                MediaPlayer.Stop();
            }
        }
        
        // Pauses the music to be called by games paused
        static public void pauseMusic()
        {
            MediaPlayer.Pause();
        }

        // Un-pauses the music to be called by the games un-paused
        // It also checks to see that the music has been turned off.
        static public void unPauseMusic()
        {
            if (musicOnOff == true)
            {
                MediaPlayer.Resume();
            }
        }

        // Stops the current music.
        static public void stopMusic()
        {
            MediaPlayer.Stop();
        }

    }
}
