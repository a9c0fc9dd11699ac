/*
 * Builds the scale that maps the virtual resolution onto the back buffer for every SpriteBatch
 * pass.
 */
using Innovation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InnovationEngine.Framework.Utilities
{
    /// <summary>
    /// Scales the game's virtual resolution to the back buffer.
    /// </summary>
    public static class Resolution
    {
        public static Matrix getTransformationMatrix()
        {
            PresentationParameters parameters = Engine.GraphicsDevice.PresentationParameters;
            // A 1920x1080 back buffer over a 1280x720 virtual resolution scales both axes by 1.5.
            return Matrix.CreateScale(parameters.BackBufferWidth / Engine.VirtualResolution.X,
                parameters.BackBufferHeight / Engine.VirtualResolution.Y, 1f);
        }
    }
}
