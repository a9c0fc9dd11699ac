namespace TestOverheadGame.Screens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Innovation;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using TestOverheadGame.Misc;
    using InnovationEngine.Framework.Utilities;
    using InnovationEngine.Components.Objects2D;
    using InnovationEngine.Framework.GameScreens;

    /// <summary>
    /// The title screen of this overhead.
    /// </summary>
    internal class TitleScreen : MenuScreen
    {
        //the buy sprite that appears when in trial mode
        private Sprite buySprite;

        //the "Push A To Start" entry
        private MenuEntry startMenuEntry;

        //the time it takes to complete the transition
        private TimeSpan TimeReady = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Transition or speed that the title screen appears.
        /// </summary>
        private float transitionPosition = 1.5f;

        /// <summary>
        /// Menu entries take their selectedEntry index from creation order: "Push A To Start" is 0,
        /// "How To Play" is 1 and "Credits" is 2, which is what handleInput tests.
        /// </summary>
        public TitleScreen(string name, string menuTitleIn, bool slideTextIn, string songTitle) : base(name, menuTitleIn, slideTextIn)
        {
            //create the buy button if in trial
            buySprite = new Sprite(75, 540, TOGGlobalGameState.buy, this);

            // Hidden at first. Update shows it each frame while Guide.IsTrialMode is true.
            buySprite.Visible = false;

            // This entry is index 0. The selectedEntry == 0 branch in handleInput is empty, so
            // this screen starts nothing for it.
            startMenuEntry = new MenuEntry("Push A To Start", MenuEntry.ToggleTypes.NoToggle, new Vector2(770, 610), TOGGlobalGameState.toggleChangeSFX, TOGGlobalGameState.buttonClickSFX, this);

            new MenuEntry("How To Play", MenuEntry.ToggleTypes.NoToggle, new Vector2(810, 690), TOGGlobalGameState.toggleChangeSFX, TOGGlobalGameState.buttonClickSFX, this);            
            
            new MenuEntry("Credits", MenuEntry.ToggleTypes.NoToggle, new Vector2(840, 770), TOGGlobalGameState.toggleChangeSFX, TOGGlobalGameState.buttonClickSFX, this);

            // Sized to Engine.VirtualResolution so the title art fills the virtual screen at any
            // output resolution.
            new Sprite(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y, TOGGlobalGameState.gameTitle, this);

            // The menu song is chosen before the play check so that playMusic starts this song and
            // not the previous one.
            TOGGlobalGameState.setMenuSong();

            // Music starts only if nothing is playing, so returning to this screen does not
            // restart a track already running.
            if (!MediaPlayer.State.Equals(MediaState.Playing))
            {
                TOGGlobalGameState.playMusic();
            }
            
            BlocksInput = false;
            
            BlocksUpdate = true; 
        }

        /// <summary>
        /// Loads the textures for this screen.  Although MenuScreenComponent does not require manual
        /// loading of content, we provide this method if individual components wish to override it.
        /// </summary>
        public override void LoadContent()
        {
            //set the blank texture to the global blank texture singlar instane
            blankTexture = TOGGlobalGameState.blankTexture;

            //set the default font to the global menu font singular instance
            defaultFont = TOGGlobalGameState.menuFont;
        }

        /// <summary>
        /// Opens How To Play or Credits for the chosen entry.
        /// </summary>
        public override void handleInput()
        {
            // None of the Enter or A handling runs until IsInputAllowed is true.
            if( IsInputAllowed )
            {
                //if the A button on either gamepad is pressed on the first menu entry option
                if((keyboard.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter) ||  Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A)) && selectedEntry == 0)
                {

                }

                //if the A button on either gamepad is pressed on the second menu entry option
                else if (keyboard.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter) || Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {    
                    if (selectedEntry == 1)
                    {
                        // Building the screen adds it to the end of Engine.ScreenCollection; the
                        // call below then reorders the collection.
                        new HowToPlayScreen("HowToPlayScreen", "", true);

                        //level the screen beneath the top screen which is the title screen
                        levelScreenBeneathTopScreen(2);
                    }
                }

                //if the A button on either gamepad is pressed on the third menu entry option
                if(keyboard.WasKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter) || Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {
                    // Checked separately from the How To Play branch, but both branches test
                    // selectedEntry, so only one screen opens per press.
                    if (selectedEntry == 2)
                    {
                        new CreditsScreen("CreditsScreen", "", true);

                        // Same reordering as for How To Play, with the new Credits screen on top.
                        levelScreenBeneathTopScreen(2);
                    }
                }
            }

            //base handle input
            base.handleInput();
        }

        /// <summary>
        /// Levels the screen that is located underneath the top screen.
        /// </summary>
        /// <param name="num">How many indices up counting from the last index to move.</param>
        private void levelScreenBeneathTopScreen(int num)
        {
            // Takes the screen num places from the end. With num 2, [A, Title, HowTo] (Count 3)
            // picks index 1, Title, and the result is [A, HowTo, Title]. Count must be at least
            // num, or ElementAt throws.
            Screen screenAtLastIndex = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num);

            // Removes by element, not by index, then re-adds the same screen last.
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num));

            Engine.ScreenCollection.Add(screenAtLastIndex);
        }

        /// <summary>
        /// Updates this object.
        /// </summary>
        public override void Update()
        {
            //if the X button on controller is pressed and we are on trial mode, try to buy the game, because trial mode means that we cannot play the full game
            if(Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.X) && Guide.IsTrialMode == true && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[ Innovation.GamepadDevice.getLastControllerInputFrom()] != null && Gamer.SignedInGamers[Innovation.GamepadDevice.getLastControllerInputFrom()].Privileges.AllowPurchaseContent == true)
            {
                //make a try block
                try
                {
                    //show the market place on the xbox
                    Guide.ShowMarketplace(Innovation.GamepadDevice.getLastControllerInputFrom());
                }

                //catch any gamer privilege exceptions
                catch (GamerPrivilegeException e)
                {
                    //if exception, show the gamer need to sign in to xbox live
                    Guide.ShowSignIn(1, true);
                }
            }

            else if(Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.X) && Guide.IsTrialMode == true)
            {
                //if we are not allowed to purchase content or nobody is signed in, inform the player that he/she must sign in before buying content
                if ((Gamer.SignedInGamers[Innovation.GamepadDevice.getLastControllerInputFrom()] != null && Gamer.SignedInGamers[Innovation.GamepadDevice.getLastControllerInputFrom()].Privileges.AllowPurchaseContent == false) ||
                    Gamer.SignedInGamers[Innovation.GamepadDevice.getLastControllerInputFrom()] == null)
                {
                    // Opens the sign-in guide with one pane and online profiles only, whether
                    // nobody is signed in or the signed-in gamer may not purchase.
                    Guide.ShowSignIn(1, true);
                }
            }
            //show the buy sprite
            if (Guide.IsTrialMode == true)
            {
                //make the buy sprite visible
                buySprite.Visible = true;
            }

            //otherwise its not trial mode
            else
            {
                //make the buy sprite invisible
                buySprite.Visible = false;
            }

            //base update
            base.Update();
        }

        /// <summary>
        /// Helper for updating the exit screen transition position using a timespan.
        /// </summary>
        /// <param name="gameTime">A snapshot of the game timing state.</param>
        /// <param name="time">The amount of time the transition takes.</param>
        /// <param name="direction">The direction to for the transiition.</param>
        /// <returns></returns>
        protected bool updateTransitionTS(GameTime gameTime, TimeSpan time, int direction)
        {
            //how much to move in that passed in amount of time
            float transitionDelta;

            //if the time is 0, then transitiion delta equals 1
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            
            //otherwise transition delta equals how many milliseconds round to elapsed game time divide by the amount of time
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            //add to the transition position, the transition delta times the direction
            transitionPosition += transitionDelta * direction;

            //if direction is negative and transition position is less than or equal to 0 or if direction is positive and transition position is greater than or equal to 1
            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                // A long frame can push the value past 0 or 1, so it is clamped to the range [0,
                // 1] before reporting the end. Example: 16 ms elapsed over a 1 s TimeReady adds
                // 0.016 per frame. The field starts at 1.5, above the range, so a positive
                // direction ends on the first call.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);

                //the transition is over so return false
                return false;
            }

            //return true since the transition is not complete
            return true;
        }
    }
}
