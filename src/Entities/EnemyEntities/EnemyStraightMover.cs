namespace TestOverheadGame.Entities.EnemyEntities
{
    using System;
    using System.Linq;
    using Innovation;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Graphics;
    using TestOverheadGame.Misc;
    using TestOverheadGame.Entities.Enemies;
    using InnovationEngine.Framework.Utilities;
    using InnovationEngine.Components.Objects2D;

    /// <summary>
    /// Enemy entity class that moves straight on the grid based on some direction.
    /// </summary>
    public class EnemyStraightMover : Enemy
    {
        /// <summary>
        /// Enum representing the frames of the straight mover.
        /// </summary>
        public enum EnemyStraightFrames : int
        {
            /// <summary>
            /// The enum order gives the sprite-sheet frame indices 0 to 5. The n frames are used
            /// when facing right and the r frames when facing left.
            /// </summary>
            n1, n2, n3, r1, r2, r3
        }

        /// <summary>
        /// The direction the straight mover enemy was last going in. This is used to determine which idle animation to play.
        /// </summary>
        private string lookDir = "right";

        //the amount of time between the animations for the straight mover enemy
        private TimeSpan timeAnimation = TimeSpan.FromSeconds(.35f);

        /// <summary>
        /// This transition is used for the animation of the straight mover enemy.
        /// </summary>
        private float animationPosition = 1f;

        /// <summary>
        /// Constructor for the EnemyStraightMover class.
        /// </summary>
        /// <param name="grid">The grid object this enemy exists in.</param>
        /// <param name="width">The width of this enemy.</param>
        /// <param name="height">The height of this enemy.</param>
        /// <param name="timeDelay">The time delay before each move the enemy makes.</param>
        /// <param name="filename">The filepath pointing towards this enemy's frames.</param>
        /// <param name="parent">The screen it draws to.</param>
        public EnemyStraightMover(Grid grid, int width, int height, int timeDelay, string filename, Screen parent)
            :base(grid, width, height, timeDelay, filename, parent)
        {

        }

        /// <summary>
        /// Loads this object's texture.
        /// </summary>
        /// <param name="filename">The path for this object's texture.</param>
        protected override void Load(string filename)
        {
            //set the sprite sheet to the straight mover sprite sheet from the global game state class
            this.spriteSheet = TOGGlobalGameState.straightMoverEnemySpriteSheet;
        }

        /// <summary>
        /// Updates this object.
        /// </summary>
        public override void Update()
        {
            //do base update
            base.Update();

            // The grid holds cells 0 to 6 on each axis (7x7). The enemy is hidden while its grid
            // position is outside that range.
            if(positionOnGrid.X < 0 || positionOnGrid.X > 6 || positionOnGrid.Y > 6 || positionOnGrid.Y < 0)
            {
                Visible = false;
            }

            else
            {
                Visible = true;
            }

            // Each time the move timer runs out, one step in the current direction is queued.
            if (!updateTransition(Engine.GameTime, this.timeBetweenMoves))
            {
                if (direction.Equals(GridChar.MoveDirections.Right))
                {
                    moveList.Add(GridChar.MoveDirections.Right);
                }

                else if (direction.Equals(GridChar.MoveDirections.Left))
                {
                    moveList.Add(GridChar.MoveDirections.Left);
                }

                else if (direction.Equals(GridChar.MoveDirections.Up))
                {
                    moveList.Add(GridChar.MoveDirections.Up);
                }

                else if (direction.Equals(GridChar.MoveDirections.Down))
                {
                    moveList.Add(GridChar.MoveDirections.Down);
                }

                // Restarts the move timer so the next step is queued only after another
                // timeBetweenMoves.
                this.transitionPosition = 1;
            }

            // Walking frames are used while a move is queued; otherwise the idle frame is used.
            if (moveList.Count > 0)
            {
                // The animation timer counts down over 0.35 s and wraps to 1, so the walk frames
                // cycle for as long as moves are queued.
                if (!updateAnimation(Engine.GameTime, this.timeAnimation))
                {
                    this.animationPosition = 1;
                }

                // Only the first queued move is acted on per update. Up and Down keep the last
                // horizontal facing.
                if (moveList.ElementAt(0) == GridChar.MoveDirections.Up)
                {
                    //do move char y
                    moveCharY(-1);

                    //set the frame to play for animations
                    frameToPlay = whichFrameToPlay(lookDir);
                }

                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Down)
                {
                    //do move char Y
                    moveCharY(1);

                    //set the frame to play for animation
                    frameToPlay = whichFrameToPlay(lookDir);
                }

                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Left)
                {
                    //do move char x
                    moveCharX(-1);

                    //make the enemy look left since it is moving left
                    lookDir = "left";

                    //set the framt to play for animation
                    frameToPlay = whichFrameToPlay(lookDir);
                }

                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Right)
                {
                    //do move char x
                    moveCharX(1);

                    //make the enemy look right since it is moving right
                    lookDir = "right";

                    //set the frame to play for animation
                    frameToPlay = whichFrameToPlay(lookDir);
                }
            }

            else
            {
                // Idle frame 1 for the last horizontal facing. Any lookDir other than "right"
                // counts as left.
                if(lookDir.Equals("right"))
                {
                    //set the frame to play to its default state
                    frameToPlay = (int)EnemyStraightFrames.n1;
                }

                //otherwise make it idle left
                else
                {
                    //frame to play
                    frameToPlay = (int)EnemyStraightFrames.r1;
                }
            }
        }

        /// <summary>
        /// Helper that determines which frame to play based on the direction the enemy straight mover player is facing.
        /// </summary>
        /// <param name="leftOrRight">Indicates the direction the enemy straight mover player is facing.</param>
        /// <returns>Returns the frame to play.</returns>
        private int whichFrameToPlay(string leftOrRight)
        {
            // Bands of animationPosition: (0.67, 1] gives frame 3, (0.33, 0.67] gives frame 2,
            // and [0, 0.33] gives frame 3 again, so one cycle shows 3, 2, 3. Frame 1 is returned
            // only for values outside [0, 1].
            if(this.animationPosition <= 1 && this.animationPosition > .67)
            {
                if (leftOrRight.Equals("right"))
                {
                    //frame to play
                    return (int)EnemyStraightFrames.n3;
                }

                else
                {
                    //frame to play
                    return (int)EnemyStraightFrames.r3;
                }
            }

            else if(this.animationPosition <= .67 && this.animationPosition > .33)
            {
                if (leftOrRight.Equals("right"))
                {
                    //frame to play
                    return (int)EnemyStraightFrames.n2;
                }

                else
                {
                    //frame to play
                    return (int)EnemyStraightFrames.r2;
                }
            }

            else if(this.animationPosition <= .33 && this.animationPosition >= 0)
            {
                if (leftOrRight.Equals("right"))
                {
                    //frame to play
                    return (int)EnemyStraightFrames.n3;
                }

                else
                {
                    //frame to play
                    return (int)EnemyStraightFrames.r3;
                }
            }

            else
            {
                if (leftOrRight.Equals("right"))
                {
                    //frame to play
                    return (int)EnemyStraightFrames.n1;
                }

                else
                {
                    //frame to play
                    return (int)EnemyStraightFrames.r1;
                }
            }
        }

        /// <summary>
        /// Draws this object.
        /// </summary>
        public override void Draw()
        {
            // The resolution transform lets posX and posY stay in virtual-resolution coordinates.
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone, null, Resolution.getTransformationMatrix());

            //draw the sprite
            Engine.SpriteBatch.Draw(spriteSheet.Texture, new Rectangle((int)posX, (int)posY, width, height), spriteSheet.SourceRectangle(frameToPlay), Color.White);

            Engine.SpriteBatch.End();

            // Called after this enemy's own Begin/End so the render state it set does not carry
            // over to later draws.
            resetRenderStates();
        }

        /// <summary>
        /// Helper for updating the animation position using a timespan.
        /// </summary>
        /// <param name="gameTime">A snapshot of the game timing state.</param>
        /// <param name="time">The amount of time the transition takes.</param>
        /// <returns></returns>
        protected bool updateAnimation(GameTime gameTime, TimeSpan time)
        {
            //how much to move in that passed in amount of time
            float transitionDelta;

            //if the time is 0, then transitiion delta equals 1
            if (time == TimeSpan.Zero)
                transitionDelta = 1;

            //otherwise transition delta equals how many milliseconds round to elapsed game time divide by the amount of time
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            //subtract  the transition delta
            animationPosition -= transitionDelta;

            //if the transition position is less than or equal to 0
            if (animationPosition <= 0)
            {
                // Clamped to 0 because a long frame can overshoot below zero. Update then resets
                // the value to 1 for the next cycle.
                animationPosition = MathHelper.Clamp(animationPosition, 0, 1);

                //the transition is over so return false
                return false;
            }

            //return true since the transition is not complete
            return true;
        }
    }
}
