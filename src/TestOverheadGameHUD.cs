/*
 * Shows the game mode title, the score and up to three life icons. The game can remove icons one
 * at a time and play a cheer or frown frame on the icons still shown. Icons are removed in the
 * order life3, life2, life1, so the rightmost icon goes first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Innovation;
using InnovationEngine.Framework.GameScreens;
using InnovationEngine.Components.Objects2D;
using TestOverheadGame.Entities;
using TestOverheadGame.Misc;

namespace TestOverheadGame
{
    public class TestOverheadGameHUD : HUDscreen
    {
        HUDAnimatedSprite life1;
        HUDAnimatedSprite life2;
        HUDAnimatedSprite life3;
        GameText scoreText;

        public TestOverheadGameHUD(String name, LevelRule levelRule, int numLives) : base(name)
        {
            // Game title in HUD
            string gameTitle = levelRule.getModeType();
            // Centred using the measured width of the title, with its y set to half the text
            // height plus 22.
            new GameText((int)(Engine.VirtualResolution.X / 2) - (int)(defaultFont.MeasureString(gameTitle)).X / 2,
                (int)defaultFont.MeasureString(gameTitle).Y / 2 + 22, gameTitle, defaultFont, this);
            scoreText = new GameText((int)(Engine.VirtualResolution.X / 2) - 500,
                (int)(defaultFont.MeasureString("Score: ")).Y / 2 + 22, "Score: 0", defaultFont, this);



            int heartWidth = 27;
            int heartHeight = 28;
            // Icons are created from the left: numLives of 3 or more gives all three, 2 gives
            // life1 and life2, 1 gives only life1, and 0 or less gives none. They sit 240, 340 and
            // 440 units right of centre.
            if (numLives <= 2)
            {
                life3 = null;
            }
            else
            {
                
                life3 = new HUDAnimatedSprite((int)(Engine.VirtualResolution.X / 2) + 440,
                    29, heartWidth, heartHeight, "Content/gameArt/player/playerAnimation",
                    this);
            }

            if (numLives <= 1)
            {
                life2 = null;
            }
            else
            {
                life2 = new HUDAnimatedSprite((int)(Engine.VirtualResolution.X / 2) + 340,
                    29, heartWidth, heartHeight, "Content/gameArt/player/playerAnimation",
                    this);
            }

            if (numLives <= 0)
            {
                life1 = null;
            }
            else
            {
                life1 = new HUDAnimatedSprite((int)(Engine.VirtualResolution.X / 2) + 240,
                29, heartWidth, heartHeight, "Content/gameArt/player/playerAnimation",
                this);
            }
        }


        /// <summary>
        /// Replaces the whole text, so amount must be the total score, not an increase.
        /// </summary>
        public void updateScore(int amount)
        {
            scoreText.Text = "Score: " + amount;
        }

        /// <summary>
        /// Once all three icons are null, a call does nothing.
        /// </summary>
        public void deleteLifeFromHud()
        {
            // Delete top first. If it's already null, then delete the second one
            // only if first is null. If both are null, then delete the third one
            // only if both first and second are null.
            if(life3 != null)
            {
                life3.DisableComponent();
                life3 = null;
            }
            else if (life3 == null && life2 != null)
            {
                life2.DisableComponent();
                life2 = null;
            }
            else if(life2 == null && life1 != null)
            {
                life1.DisableComponent();
                life1 = null;
            }
        }

        /// <summary>
        /// Only icons not yet removed play the frame, and playLifeFrownAnimation follows the same
        /// rule.
        /// </summary>
        public void playLifeCheerAnimation()
        {
            if(life1 != null)
                life1.playCheerFrame();
            if (life2 != null)
                life2.playCheerFrame();
            if (life3 != null)
                life3.playCheerFrame();
        }


        /// <summary>
        /// The blank texture and menu font come from the shared global state, so loadAllContent
        /// must have run first.
        /// </summary>
        public override void LoadContent()
        {
            blankTexture = TOGGlobalGameState.blankTexture;
            defaultFont = TOGGlobalGameState.menuFont;
        }

        public void playLifeFrownAnimation()
        {
            if(life1 != null)
                life1.playFrownFrame();
            if (life2 != null)
                life2.playFrownFrame();
            if (life3 != null)
                life3.playFrownFrame();
        }
    }
}
