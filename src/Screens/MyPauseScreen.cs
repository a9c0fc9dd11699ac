/*
 * A pause screen that takes its blank texture and menu font from the shared global state instead
 * of loading them, so TOGGlobalGameState.loadAllContent must run before its LoadContent.
 */
using System;
using Innovation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InnovationEngine.Framework.GameScreens;
using TestOverheadGame.Misc;

namespace TestOverheadGame.Screens
{
    public class MyPauseScreen : PauseScreen
    {
        public MyPauseScreen(String songLocation, String title) : base(songLocation, title)
        {
            
        }

        public override void LoadContent()
        {
            blankTexture = TOGGlobalGameState.blankTexture;
            defaultFont = TOGGlobalGameState.menuFont;

        }
    }
}
