// Stand-in for the SpriteSheetRuntime library (an outside sprite-sheet sample that no
// registry serves). A sheet here is one texture holding a single row of square frames.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    /// <summary>
    /// A row of square frames: frame i sits at (i * h, 0, h, h), h being the texture's height.
    /// </summary>
    public class SpriteSheet
    {
        public Texture2D Texture { get; private set; }

        public SpriteSheet(Texture2D texture)
        {
            Texture = texture;
        }

        public Rectangle SourceRectangle(int index)
        {
            return new Rectangle(index * Texture.Height, 0, Texture.Height, Texture.Height);
        }
    }
}
