/*
 * Drawable components for the 2D scene: a textured rectangle, a variant that takes its image from
 * one frame of a sprite sheet, and lines of text. Each one draws inside its own SpriteBatch
 * Begin/End pair using Resolution's scale matrix, so positions and sizes are in virtual-resolution
 * units and come out scaled to the back buffer. They join a screen through the Component
 * constructor, and that screen draws them in DrawOrder.
 */
using Innovation;
using InnovationEngine.Framework.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteSheetRuntime;

namespace InnovationEngine.Components.Objects2D
{
    /// <summary>
    /// A texture drawn into its rectangle, in virtual coordinates.
    /// </summary>
    public class Sprite : Component
    {
        public float posX;
        public float posY;
        public int width;
        public int height;
        /// <summary>
        /// Null for an AnimatedSprite, which draws from its sprite sheet instead.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// A sprite the size of its texture.
        /// </summary>
        public Sprite(int x, int y, Texture2D texture, Screen parent)
            : this(x, y, texture.Width, texture.Height, texture, parent)
        {
        }

        public Sprite(int x, int y, int width, int height, Texture2D texture, Screen parent)
            : base(parent)
        {
            posX = x;
            posY = y;
            this.width = width;
            this.height = height;
            this.texture = texture;
        }

        /// <summary>
        /// Loads the texture through Engine.Content, which reads it from beside the executable.
        /// </summary>
        public Sprite(int x, int y, int width, int height, string assetName, Screen parent)
            : this(x, y, width, height, Engine.Content.Load<Texture2D>(assetName), parent)
        {
        }

        /// <summary>
        /// A new X or Y takes effect at the next draw, which drops the fraction.
        /// </summary>
        public float X
        {
            get { return posX; }
            set { posX = value; }
        }

        public float Y
        {
            get { return posY; }
            set { posY = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public Texture2D SpriteTexture2D
        {
            get { return texture; }
            set { texture = value; }
        }

        public override void Draw()
        {
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Resolution.getTransformationMatrix());
            // The float position is truncated to whole pixels, so posX 10.7 draws at 10; the
            // texture is stretched to width by height.
            Engine.SpriteBatch.Draw(texture, new Rectangle((int)posX, (int)posY, width, height), Color.White);
            Engine.SpriteBatch.End();
        }
    }

    /// <summary>
    /// A sprite drawn from one frame of a sprite sheet.
    /// </summary>
    public class AnimatedSprite : Sprite
    {
        protected SpriteSheet spriteSheet;
        public int frameToPlay;
        private readonly string assetName;

        /// <summary>
        /// Passes a null texture to the base and loads the sheet at once, so the asset must exist
        /// when the sprite is made.
        /// </summary>
        public AnimatedSprite(int x, int y, int width, int height, string assetName, Screen parent)
            : base(x, y, width, height, (Texture2D)null, parent)
        {
            this.assetName = assetName;
            Load(assetName);
        }

        protected virtual void Load(string assetName)
        {
            // Engine.Content builds a new SpriteSheet around the texture of the same name.
            spriteSheet = Engine.Content.Load<SpriteSheet>(assetName);
        }

        public override void Load()
        {
            // Reloads the sheet using the name kept from construction.
            Load(assetName);
        }

        public override void Draw()
        {
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Resolution.getTransformationMatrix());
            // frameToPlay picks the source rectangle within the sheet's texture, and that frame is
            // stretched to fill the sprite's rectangle.
            Engine.SpriteBatch.Draw(spriteSheet.Texture, new Rectangle((int)posX, (int)posY, width, height), spriteSheet.SourceRectangle(frameToPlay), Color.White);
            Engine.SpriteBatch.End();
        }
    }

    /// <summary>
    /// A line of text drawn in white.
    /// </summary>
    public class GameText : Component
    {
        public float X;
        public float Y;
        public string Text;
        private readonly SpriteFont font;
        /// <summary>
        /// Protected so that a subclass can change it after this constructor runs.
        /// </summary>
        protected Color color = Color.White;

        public GameText(int x, int y, string text, SpriteFont font, Screen parent)
            : base(parent)
        {
            X = x;
            Y = y;
            Text = text;
            this.font = font;
        }

        public void clearText()
        {
            // An empty string draws nothing, but the component stays in its screen.
            Text = "";
        }

        public override void Draw()
        {
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Resolution.getTransformationMatrix());
            Engine.SpriteBatch.DrawString(font, Text, new Vector2(X, Y), color);
            Engine.SpriteBatch.End();
        }
    }

    /// <summary>
    /// A line of text drawn in blue.
    /// </summary>
    public class GameTextBlue : GameText
    {
        public GameTextBlue(int x, int y, string text, SpriteFont font, Screen parent)
            : base(x, y, text, font, parent)
        {
            // Set after the base constructor has run, replacing the default white.
            color = Color.DeepSkyBlue;
        }
    }
}
