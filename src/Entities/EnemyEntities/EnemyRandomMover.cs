/*
 * Drives an enemy that wanders the grid at random and plays a six-frame walk cycle. Each Update
 * first hides the enemy when its grid position leaves the 0 to 6 range. Whenever the base
 * updateTransition call returns false, it makes a weighted choice of the next direction relative
 * to the current one and appends it to moveList. Separately, updateAnimation counts
 * animationPosition down from 1 to 0 over timeAnimation. whichFrameToPlay turns that value and
 * lookDir into a sprite-sheet index, and Draw renders that frame in a batch that uses the
 * resolution transform.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Innovation;
using InnovationEngine.Framework.Utilities;
using InnovationEngine.Components.Objects2D;
using TestOverheadGame.Misc;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpriteSheetRuntime;


namespace TestOverheadGame.Entities.EnemyEntities
{
    public class EnemyRandomMover : TestOverheadGame.Entities.Enemies.Enemy
    {
        /// <summary>
        /// Sprite-sheet indices: the n frames cast to 0 to 5 and face right, and the r frames cast
        /// to 6 to 11 and face left. The order here must match the sheet layout because the cast
        /// value is passed to SourceRectangle.
        /// </summary>
        public enum EnemyRandomFrames { n1, n2, n3, n4, n5, n6, r1, r2, r3, r4, r5, r6}

        /// <summary>
        /// Length of one six-frame cycle. At a 16.67 ms frame time updateAnimation subtracts about
        /// 0.033 per Update, so a cycle lasts about 30 updates, roughly five for each frame.
        /// </summary>
        TimeSpan timeAnimation = TimeSpan.FromSeconds(0.5f);
        /// <summary>
        /// Counts down from 1 toward 0 through the cycle. whichFrameToPlay reads it, and Update
        /// sets it back to 1 when a cycle ends.
        /// </summary>
        Single animationPosition = 1;
        /// <summary>
        /// Flipped by updateAnimation each time a cycle ends.
        /// </summary>
        bool playAnimation = true;

        /// <summary>
        /// Only "right" and "left" are written here. whichFrameToPlay compares against these exact
        /// strings, and only a Left move sets "left".
        /// </summary>
        String lookDir = "right";


        public EnemyRandomMover(Grid grid, int width, int height, int timeDelay, String filename, Screen parent)
            : base(grid, width, height, timeDelay, filename, parent)
        {
            
        }

        protected override void Load(String filename)
        {
            // The sheet comes from shared global state rather than from filename, so every enemy
            // of this kind draws from the same sheet object.
            spriteSheet = Misc.TOGGlobalGameState.randomMoverEnemySpriteSheet;
        }

        public override void Update()
        {
            base.Update();


            // The visible range is 0 to 6 inclusive on both axes. For example, X = 7 or Y = -1
            // hides the enemy while it keeps updating.
            if (positionOnGrid.X < 0 || positionOnGrid.X > 6 || positionOnGrid.Y > 6 || positionOnGrid.Y < 0)
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }


            // When this returns false, a new move is chosen and transitionPosition is set back to
            // 1 for the next move.
            if (!updateTransition(Engine.GameTime, timeBetweenMoves))
            {
                // A new Random on every call; on .NET each one gets its own random seed, not the
                // clock, so enemies deciding in the same frame still draw different numbers.
                double nextNum = new Random().NextDouble();
                // Odds relative to the current direction: up to 0.50 keeps going (50%), above 0.50
                // to 0.67 takes the first turn (17%), above 0.725 to 0.95 takes the second turn
                // (22.5%), and above 0.95 reverses (5%). A draw above 0.67 up to 0.725, such as
                // 0.70, matches no branch and adds nothing to moveList.
                if (direction.Equals(GridChar.MoveDirections.Right))
                {
                    if (nextNum <= 0.50)
                    {
                        moveList.Add(GridChar.MoveDirections.Right);
                    }
                    else if (nextNum > 0.50 && nextNum <= 0.67)
                    {
                        moveList.Add(GridChar.MoveDirections.Down);
                    }
                    else if (nextNum > 0.725 && nextNum <= 0.95)
                    {
                        moveList.Add(GridChar.MoveDirections.Up);
                    }
                    else if (nextNum > 0.95 && nextNum <= 1.0)
                    {
                        moveList.Add(GridChar.MoveDirections.Left);
                    }

                }
                else if (direction.Equals(GridChar.MoveDirections.Left))
                {
                    if (nextNum <= 0.5)
                    {
                        moveList.Add(GridChar.MoveDirections.Left);
                    }
                    else if (nextNum > 0.50 && nextNum <= 0.67)
                    {
                        moveList.Add(GridChar.MoveDirections.Down);
                    }
                    else if (nextNum > 0.725 && nextNum <= 0.95)
                    {
                        moveList.Add(GridChar.MoveDirections.Up);
                    }
                    else if (nextNum > 0.95 && nextNum <= 1.0)
                    {
                        moveList.Add(GridChar.MoveDirections.Right);
                    }
                }
                else if (direction.Equals(GridChar.MoveDirections.Up))
                {
                    // For vertical travel the first turn is Right and the second is Left, and the
                    // reverse is the opposite vertical direction.
                    if (nextNum <= 0.50)
                    {
                        moveList.Add(GridChar.MoveDirections.Up);
                    }
                    else if (nextNum > 0.50 && nextNum <= 0.67)
                    {
                        moveList.Add(GridChar.MoveDirections.Right);
                    }
                    else if (nextNum > 0.725 && nextNum <= 0.95)
                    {
                        moveList.Add(GridChar.MoveDirections.Left);
                    }
                    else if (nextNum > 0.95 && nextNum <= 1.0)
                    {
                        moveList.Add(GridChar.MoveDirections.Down);
                    }
                }
                else if (direction.Equals(GridChar.MoveDirections.Down))
                {
                    if (nextNum <= 0.5)
                    {
                        moveList.Add(GridChar.MoveDirections.Down);
                    }
                    else if (nextNum > 0.50 && nextNum <= 0.67)
                    {
                        moveList.Add(GridChar.MoveDirections.Right);
                    }
                    else if (nextNum > 0.725 && nextNum <= 0.95)
                    {
                        moveList.Add(GridChar.MoveDirections.Left);
                    }
                    else if (nextNum > 0.95 && nextNum <= 1.0)
                    {
                        moveList.Add(GridChar.MoveDirections.Up);
                    }
                }

                transitionPosition = 1;

            }
 
            // A false return means animationPosition reached 0 and was clamped there. Resetting it
            // to 1 starts the next cycle on the first frame.
            if(!updateAnimation(Engine.GameTime, timeAnimation))
            {

                animationPosition = 1;
            }

            // Only the head of moveList is acted on here: each Update calls moveCharY or moveCharX
            // with a unit step in that direction and picks the frame. Up is -1 on Y, so rows grow
            // downward.
            if (moveList.Count > 0)
            {
                if (moveList.ElementAt(0) == GridChar.MoveDirections.Up)
                {
                    moveCharY(-1);
                    // Vertical moves use the right-facing frames; only Left switches to the r
                    // frames.
                    lookDir = "right";
                    frameToPlay = whichFrameToPlay(lookDir);
                }
                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Down)
                {
                    moveCharY(1);
                    lookDir = "right";
                    frameToPlay = whichFrameToPlay(lookDir);
                }
                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Left)
                {
                    moveCharX(-1);
                    lookDir = "left";
                    frameToPlay = whichFrameToPlay(lookDir);
                }
                else if (moveList.ElementAt(0) == GridChar.MoveDirections.Right)
                {
                    moveCharX(1);
                    lookDir = "right";
                    frameToPlay = whichFrameToPlay(lookDir);
                }
            }
            else
            {
                //standing
                if (moveList.Count <= 0 && playAnimation)
                {
                    // With no queued move, the frame still follows the running animation and the
                    // last lookDir, so the walk cycle keeps playing in place.
                    frameToPlay = whichFrameToPlay(lookDir); 
                }
                else
                {
                    frameToPlay = whichFrameToPlay(lookDir);
                }
            }
        }

        /// <summary>
        /// Maps the falling animationPosition, from 1 to 0, onto six frames, about one sixth
        /// each. Example: 0.6 gives frame 2 facing right or 8 facing left.
        /// </summary>
        private int whichFrameToPlay(String leftOrRight)
        {


            if (leftOrRight.Equals("right"))
            {
                if (animationPosition <= 1.00f && animationPosition > 0.83)
                    return (int)EnemyRandomFrames.n1;

                if (animationPosition <= 0.83 && animationPosition > 0.67)
                    return (int)EnemyRandomFrames.n2;

                if (animationPosition <= 0.67 && animationPosition > 0.50f)
                    return (int)EnemyRandomFrames.n3;

                if (animationPosition <= 0.5f && animationPosition > 0.33)
                    return (int)EnemyRandomFrames.n4;

                if (animationPosition <= 0.33 && animationPosition > 0.17)
                    return (int)EnemyRandomFrames.n5;

                if (animationPosition <= 0.17 && animationPosition > 0.00f)
                    return (int)EnemyRandomFrames.n6;

                // A value of exactly 0, left by the clamp in updateAnimation, also shows the sixth
                // frame.
                if (animationPosition <= 0.00f)
                    return (int)EnemyRandomFrames.n6;
            }
            else if(leftOrRight.Equals("left"))
            {
                if (animationPosition <= 1.00f && animationPosition > 0.83)
                    return (int)EnemyRandomFrames.r1;

                if (animationPosition <= 0.83 && animationPosition > 0.67)
                    return (int)EnemyRandomFrames.r2;

                if (animationPosition <= 0.67 && animationPosition > 0.50f)
                    return (int)EnemyRandomFrames.r3;

                if (animationPosition <= 0.5f && animationPosition > 0.33)
                    return (int)EnemyRandomFrames.r4;

                if (animationPosition <= 0.33 && animationPosition > 0.17)
                    return (int)EnemyRandomFrames.r5;

                if (animationPosition <= 0.17 && animationPosition > 0.00f)
                    return (int)EnemyRandomFrames.r6;

                if (animationPosition <= 0.00f)
                    return (int)EnemyRandomFrames.r6;
            }

            // A lookDir other than the two exact strings, or a value above 1, falls back to the
            // first right-facing frame.
            return (int)EnemyRandomFrames.n1;
        }

        public override void Draw()
        {
            // Each enemy opens and closes its own batch, with the matrix from
            // Resolution.getTransformationMatrix applied to what it draws.
            Engine.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone, null, Resolution.getTransformationMatrix());

            // The destination is the enemy's position and its size from the constructor. The
            // source rectangle is the sheet cell for the frameToPlay chosen in Update.
            Engine.SpriteBatch.Draw(spriteSheet.Texture,
                new Rectangle((Int32)posX, (Int32)posY, width, height),
                spriteSheet.SourceRectangle(this.frameToPlay),
                Color.White);

            Engine.SpriteBatch.End();
            resetRenderStates();
        }

        /// <summary>
        /// Counts animationPosition down by the elapsed fraction of time. It returns false once
        /// the value reaches 0, leaving it clamped at 0 so the caller can reset it to 1.
        /// </summary>
        protected bool updateAnimation(GameTime gameTime, TimeSpan time)
        {
            Single transitionDelta;

            /*
             * If the time is 0 then that means the transition
             * should be immediate.
            */
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (Single)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            animationPosition -= transitionDelta;

            if (animationPosition <= 0)
            {
                // Clamping pins any overshoot, such as -0.02, to 0, so whichFrameToPlay still
                // lands on the last frame.
                animationPosition = MathHelper.Clamp(animationPosition, 0f, 1f);
                // A transition is no longer taking place.
                playAnimation = !playAnimation;
                return false;
            }

            return true;
        }
        
    }
}
