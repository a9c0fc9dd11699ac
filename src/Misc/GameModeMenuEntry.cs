/*
 * A menu entry that shows the selected game mode beside its label: drawHelper casts the entry's
 * numeric value to GameModes and draws "label < Mode >".
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TestOverheadGame.Misc;
using InnovationEngine.Components.Objects2D;
using InnovationEngine.Framework.GameScreens;
using Innovation;

namespace TestOverheadGame.Misc
{
    class GameModeMenuEntry : MenuEntry
    {
        GameModes gameMode;

        public GameModeMenuEntry(string textIn, MenuEntry.ToggleTypes toggleTypeIn, Vector2 startingPosition, int numValuesIn, MenuScreen parent)
            : base(textIn, toggleTypeIn, startingPosition, numValuesIn, Misc.TOGGlobalGameState.toggleChangeSFX, Misc.TOGGlobalGameState.buttonClickSFX, parent)
        {
        }

        public override void drawHelper(string valueText, Color color, Vector2 origin, float scale)
        {

            // The value indexes the enum in declaration order, so 0 shows Multiples and 4 shows
            // Inequality.
            this.gameMode = (GameModes)value;
            Engine.SpriteBatch.DrawString(this.font, this.text + " < " + gameMode.ToString() + " >", this.position, color, 0f, origin, scale, SpriteEffects.None, 0f);


        }
    }
}
