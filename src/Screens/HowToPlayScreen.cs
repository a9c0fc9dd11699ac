using System.Linq;
using InnovationEngine.Framework.GameScreens;
using InnovationEngine.Components.Objects2D;
using Innovation;
using InnovationEngine.Framework.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TestOverheadGame.Screens
{
    /// <summary>
    /// Menu screen that shows a full-screen how-to-play image and a single Back entry; pressing
    /// Enter or A on any pad reorders the screen stack rather than pushing or popping a screen.
    /// </summary>
    class HowToPlayScreen : MenuScreen
    {
        // Constructor
        #region Initialization
        // The constructor sets the screen where this gameScreen belongs
        // and then adds the menu entries.
        public HowToPlayScreen(string name, string menuTitleIn, bool slideTextIn)
            : base(name, menuTitleIn, slideTextIn)
        {
            // The entry and sprite are not stored in fields; passing this as parent is what
            // attaches them to the screen.
            new MenuEntry("Back", MenuEntry.ToggleTypes.Press, new Vector2(920f, 875f), Misc.TOGGlobalGameState.toggleChangeSFX, Misc.TOGGlobalGameState.buttonClickSFX, this);
            new Sprite(0, 0, (int)Innovation.Engine.VirtualResolution.X, (int)Innovation.Engine.VirtualResolution.Y, Misc.TOGGlobalGameState.howToPlay, this);

        }
        #endregion
        #region Virtual Methods

        // Responds to player input based on which menu entry is selected
        public override void handleInput()
        {
            // input is only accepted if this gameScreen is active
            if (IsInputAllowed)
            {
                if (keyboard.WasKeyPressed(Keys.Enter) || Innovation.GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {
                    // The new title screen is kept by nothing here: its constructor adds it to the
                    // screen collection.
                    new TitleScreen("titleSetupScreen", "", false, "Content/sound/music/mrrogers_poser");

                    // Moves the screen second from the top to the top of the collection, so the
                    // screen underneath is brought forward.
                    levelScreenBeneathTopScreen(2);
                }
                    

            }
            // Runs after the Enter check so base menu navigation still sees the same input this
            // frame.
            base.handleInput(); // Inherit base 
        }

        /// <summary>
        /// Takes the screen num places from the end and re-adds it at the end. The collection must
        /// hold at least num screens or ElementAt throws.
        /// </summary>
        private void levelScreenBeneathTopScreen(int num)
        {

            Screen topScreen = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num);
            // Removes by value, not by index, so if the same screen appears twice the first match
            // is the one removed.
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num));
            Engine.ScreenCollection.Add(topScreen);



        }
        // Load the content of the menu entries and back arrows
        public override void LoadContent()
        {
            // Shares the global texture and font instead of loading its own, so nothing here
            // depends on a content manager.
            blankTexture = TestOverheadGame.Misc.TOGGlobalGameState.blankTexture;
            defaultFont = Misc.TOGGlobalGameState.menuFont;


        }

        public override void Update()
        {
            base.Update();
        }


        #endregion





    }
}
