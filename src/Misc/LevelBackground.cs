namespace TestOverheadGame.Misc
{
    using Innovation;
    using Microsoft.Xna.Framework.Graphics;
    using InnovationEngine.Components.Objects2D;

    /// <summary>
    /// Class that is used to load the textures used for the background of the game.
    /// </summary>
    internal class LevelBackground : Sprite
    {
        /// <summary>
        /// Constructor for LevelBackground class.
        /// </summary>
        /// <param name="x">The x position where to draw this level background.</param>
        /// <param name="y">The y position where to draw this level background.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="parent">The screen reference.</param>
        public LevelBackground(int x, int y, Texture2D texture, Screen parent)
            : base(x, y, texture, parent)
        {
            //set the x position
            X = 0;

            //set the y position
            Y = 0;

            //the width of the level background
            width = 1920;

            //the height of the level background
            height = 1080;
        }
    }
}
