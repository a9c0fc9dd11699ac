/*
 * Menu screen for switching music on or off and returning to the setup screen. The constructor
 * creates two entries, Music On/Off at index 0 and Back To Main Menu at index 1, and sets the
 * toggle from the global musicOnOff flag. Left or right input on the first entry changes that flag
 * and calls the music methods straight away. Choosing Back creates a new GameSetupScreen and moves
 * a screen in Engine.ScreenCollection to the end.
 */
#region Using Statements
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
#endregion
//*** OptionsScreen.cs
//The OptionsScreen class defines a screen to determine how the user would like to customize
//to game play
namespace TestOverheadGame.Screens
{
    class OptionsScreen : MenuScreen
    {
        #region Private Variables
        MenuEntry musicOnOffME;
        MenuEntry resolutionME;
        MenuEntry backToGameSetupMenuME;
        #endregion

        public OptionsScreen(string name, string menuTitle, bool slideTextIn)
            : base(name, menuTitle, slideTextIn)
        {
            BlocksDraw = true;
            BlocksUpdate = true;

            musicOnOffME = new MenuEntry(
                "Music On/Off",
                MenuEntry.ToggleTypes.YesNo,
                new Vector2(810, 400),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                this);
            // Toggle value 1 means on and 0 means off; the Back handler reads it the same way.
            if (TestOverheadGame.Misc.TOGGlobalGameState.musicOnOff == true)
            {
                musicOnOffME.value = 1;
            }
            else
            {
                musicOnOffME.value = 0;
            }

            backToGameSetupMenuME = new MenuEntry(
                "Back To Main Menu",
                MenuEntry.ToggleTypes.None,
                new Vector2(810, 600),
                TestOverheadGame.Misc.TOGGlobalGameState.toggleChangeSFX,
                TestOverheadGame.Misc.TOGGlobalGameState.buttonClickSFX,
                this);
            // Background loaded by its content path and sized to the virtual resolution.
            new Sprite(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y, "Content/GameBackground", this);
        }

        public override void handleInput()
        {
            //If user hits the 'A' key or left on the gamepad
            if (keyboard.WasKeyPressed(Keys.A) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadLeft)
                || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickLeft))
            {
                // Only entry 0 reacts here. These branches change the global flag and call the
                // music methods, but they never write musicOnOffME.value.
                if (selectedEntry == 0)
                {
                    TestOverheadGame.Misc.TOGGlobalGameState.stopMusic();
                    TestOverheadGame.Misc.TOGGlobalGameState.musicOnOff = false;
                    TestOverheadGame.Misc.TOGGlobalGameState.playMusic();
                }
            }
            //If user hits the 'D' key or right on the gamepad
            else if (keyboard.WasKeyPressed(Keys.D) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.DPadRight)
                || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.LeftThumbstickRight))
            {
                // Because this branch is an else, a frame with both left and right pressed is
                // handled as left only.
                if (selectedEntry == 0)
                {
                    TestOverheadGame.Misc.TOGGlobalGameState.playMusic();
                    TestOverheadGame.Misc.TOGGlobalGameState.musicOnOff = true;
                    TestOverheadGame.Misc.TOGGlobalGameState.playMusic();
                }
            }
           
            if (keyboard.WasKeyPressed(Keys.Enter) || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
            {
                // Entry 1 is Back, the second entry created. The global music flag is set again
                // from the toggle value before the setup screen is rebuilt.
                if (selectedEntry == 1)
                {
                    
                    // Starts as off and becomes on only for toggle value 1, so any other value
                    // leaves music off.
                    bool menuMusicOn = false;
                    TestOverheadGame.Misc.TOGGlobalGameState.musicOnOff = false;
                    if (musicOnOffME.value == 1)
                    {
                        menuMusicOn = true;
                        TestOverheadGame.Misc.TOGGlobalGameState.musicOnOff = true;
                    }
                    new GameSetupScreen("gameSetupScreen", "Game Setup",menuMusicOn,true);
                    // Moves the screen second from the end to the end; with screens [A, B, C] the
                    // order becomes [A, C, B].
                    levelScreenBeneathTopScreen();
                }
            }
            // Runs after the checks above on every call, with no IsInputAllowed guard as
            // GameSetupScreen has.
            base.handleInput();
        }

        /// <summary>
        /// Same reorder as GameSetupScreen's helper with num fixed at 2; the collection must hold
        /// at least two screens, or ElementAt throws.
        /// </summary>
        private void levelScreenBeneathTopScreen()
        {
            Screen temp = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2);
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - 2));
            Engine.ScreenCollection.Add(temp);
        }

        /// <summary>
        /// Takes the shared texture and font from TOGGlobalGameState instead of loading them.
        /// </summary>
        public override void LoadContent()
        {
            blankTexture =  TestOverheadGame.Misc.TOGGlobalGameState.blankTexture;
            defaultFont =  TestOverheadGame.Misc.TOGGlobalGameState.menuFont;
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
