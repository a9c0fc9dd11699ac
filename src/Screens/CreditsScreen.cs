/*
 * A credits menu screen: a full-screen credits image with a Back entry. Enter or A creates a title
 * screen and then moves the screen that was second from the top up to the top.
 */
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
    internal class CreditsScreen : MenuScreen
    {
        public CreditsScreen(string name, string menuTitleIn, bool slideTextIn)
            : base(name, menuTitleIn, slideTextIn)
        {
            // The Back entry position is in virtual-resolution coordinates, and the sprite spans
            // the whole virtual resolution.
            new MenuEntry("Back", MenuEntry.ToggleTypes.BouncingToggle, new Vector2(940, 825), TOGGlobalGameState.toggleChangeSFX, TOGGlobalGameState.buttonClickSFX, this);
            new Sprite(0, 0, (int)Engine.VirtualResolution.X, (int)Engine.VirtualResolution.Y, TOGGlobalGameState.credits, this);
        }

        public override void handleInput()
        {
            if (IsInputAllowed)
            {
                if (keyboard.WasKeyPressed(Keys.Enter)
              || GamepadDevice.checkAllControllersButtonPressed(gamePad, Buttons.A))
                {
                    new TitleScreen("titleSetupScreen", "", false, "Content/sound/music/mrrogers_poser");
                    // Worked example: with Count 4, the element at index 2 is removed and
                    // appended, so it becomes index 3 and the old top drops to index 2.
                    levelScreenBeneathTopScreen(2);
                }
            }

            base.handleInput();
        }

        public override void LoadContent()
        {
            // Reuses the shared texture and font instead of loading its own.
            blankTexture = Misc.TOGGlobalGameState.blankTexture;
            defaultFont = Misc.TOGGlobalGameState.menuFont;
        }

        private void levelScreenBeneathTopScreen(int num)
        {
            // num counts from the top: 1 is the top screen and 2 is the one beneath it.
            Screen top = Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num);
            Engine.ScreenCollection.Remove(Engine.ScreenCollection.ElementAt(Engine.ScreenCollection.Count - num));
            Engine.ScreenCollection.Add(top);
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
