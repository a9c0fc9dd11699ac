/*
 * Places a grid character one cell outside a randomly chosen edge of the grid and steps it across
 * cell by cell. The constructor picks the edge, the starting cell and the heading, then puts the
 * sprite at the centre of that off-grid cell. The moveCharX and moveCharY overrides widen the base
 * class's bounds to -1 through grid.CellCount, so the character can cross the border cells. When a
 * step would go past those bounds, they set removeFlag instead of discarding the move.
 * updateTransition counts transitionPosition down from 1 by the share of a time span that has
 * elapsed.
 */
using Innovation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;
#region Class Doc
//*** Class Name : Enemy
//
//  The Enemy class represents an enemy grid character that enters the grid from a
//      random edge and is flagged for removal once it moves off the grid.
//
#endregion

namespace TestOverheadGame.Entities.Enemies
{
    public class Enemy : GridChar
    {
        #region Enum
        public enum PlayerFrames
        {
            Normal,
            FootUp,
            Reverse,
            ReverseFootUp
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// Delay between moves, built from the whole-second moveDelay passed to the constructor.
        /// </summary>
        public TimeSpan timeBetweenMoves;
        #endregion

        #region Protected Fields
        /// <summary>
        /// Counted down from 1 toward 0 by updateTransition; the constructor sets it to 1.
        /// </summary>
        protected float transitionPosition;
        /// <summary>
        /// Heading chosen in the constructor; it always points from the spawn edge toward the
        /// opposite edge.
        /// </summary>
        protected MoveDirections direction;
        #endregion

        #region Public Fields
        /// <summary>
        /// Set by the move methods when a step would go past -1 or grid.CellCount on the moving
        /// axis; nothing in Enemy clears it.
        /// </summary>
        public bool removeFlag;
        #endregion

        #region Contstructor
        /// <summary>
        /// The base is given cell (0, 0), and the body then overwrites the cell and pixel position
        /// once the random edge is chosen.
        /// </summary>
        public Enemy(Grid grid, int width, int height, int moveDelay, string filename, Screen parent)
            : base(grid, 0, 0, width, height, filename, parent)
        {
            this.timeBetweenMoves = TimeSpan.FromSeconds(moveDelay);
            Random rand = new Random();
            // One draw in [0, 1) picks the edge in four equal quarters: below 0.25 top, below 0.5
            // left, below 0.75 bottom, otherwise right. The coordinate along the edge comes from a
            // second draw, (int)(NextDouble() * 7), which gives 0 through 6; for example a draw of
            // 0.93 gives 6.
            double z = rand.NextDouble();
            if (z < .25)
            {
                this.positionOnGrid.X = (int)(rand.NextDouble() * 7);
                // Row -1 is one cell above the grid, so the character starts off-grid and heads
                // Down onto it.
                this.positionOnGrid.Y = -1;
                direction = MoveDirections.Down;
            }
            else if (z >= .25 && z < .5)
            {
                this.positionOnGrid.X = -1;
                this.positionOnGrid.Y = (int)(rand.NextDouble() * 7);
                direction = MoveDirections.Right;
            }
            else if (z >= .5 && z < .75)
            {
                this.positionOnGrid.X = (int)(rand.NextDouble() * 7);
                // Row grid.CellCount is one past the last row, which is the bottom edge's off-grid
                // cell.
                this.positionOnGrid.Y = grid.CellCount;
                direction = MoveDirections.Up;
            }
            else
            {
                this.positionOnGrid.X = grid.CellCount;
                this.positionOnGrid.Y = (int)(rand.NextDouble() * 7);
                direction = MoveDirections.Left;
            }
            // Recomputes the pixel position for the off-grid cell, because the base placed the
            // sprite at cell (0, 0).
            Vector2 initPos = grid.calculateGridPointCenter((int)this.positionOnGrid.X, (int)this.positionOnGrid.Y);
            this.posX = initPos.X - this.Width / 2f;
            this.posY = initPos.Y - this.Height / 2f;
            // Starts the transition at its full value, so the first updateTransition call counts
            // down from 1.
            transitionPosition = 1.0f;
        }
        #endregion

        #region Movement Methods

        /// <summary>
        /// Uses the same stepping as GridChar.moveCharX, but allows columns from -1 up to
        /// grid.CellCount, one cell past each side. dir is added to the cell index as it is, so a
        /// finished step changes the column by dir.
        /// </summary>
        protected override void moveCharX(float dir)
        {
            // Outside this widened range the character has walked off the far side: removeFlag is
            // set and the pending move stays in moveList.
            if ((positionOnGrid.X > -1 && dir < 0) ||
                (positionOnGrid.X < grid.CellCount && dir > 0))
            {
                // Lerp with 0.1 gives a tenth of the cell pitch. With CellLength 50 and
                // BorderWidth 2, each call moves 5.2 pixels, so ten calls cross one cell.
                float moveStep = MathHelper.Lerp(0, grid.CellLength + grid.BorderWidth, 0.1f);
                this.posX += (dir * moveStep);
                // Reaching the top-left x of either neighbour counts as arriving, with both values
                // rounded to one decimal place. The column then moves by dir and the finished move
                // is removed from the front of moveList, which must not be empty.
                if (Math.Round(this.posX, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X + 1,
                            (int)positionOnGrid.Y).X - this.Width / 2f, 1))
                {
                    positionOnGrid.X += dir;
                    moveList.RemoveAt(0);
                }
                else if (Math.Round(this.posX, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X - 1,
                            (int)positionOnGrid.Y).X - this.Width / 2f, 1))
                {
                    positionOnGrid.X += dir;
                    moveList.RemoveAt(0);
                }
            }
            else
                this.removeFlag = true;
        }

        /// <summary>
        /// Vertical counterpart of moveCharX, with the same -1 through grid.CellCount range, step
        /// size and arrival test applied to posY.
        /// </summary>
        protected override void moveCharY(float dir)
        {
            if ((positionOnGrid.Y > -1 && dir < 0) ||
                (positionOnGrid.Y < grid.CellCount && dir > 0))
            {
                float moveStep = MathHelper.Lerp(0, grid.CellLength + grid.BorderWidth, 0.1f);
                this.posY += (dir * moveStep);
                if (Math.Round(this.posY, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X,
                            (int)positionOnGrid.Y + 1).Y - this.Height / 2f, 1))
                {
                    positionOnGrid.Y += dir;
                    moveList.RemoveAt(0);
                }
                else if (Math.Round(this.posY, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X,
                            (int)positionOnGrid.Y - 1).Y - this.Height / 2f, 1))
                {
                    positionOnGrid.Y += dir;
                    moveList.RemoveAt(0);
                }
            }
            else
                this.removeFlag = true;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Resets our blend and depth states so that the other sprites taking advantage of them don't draw strangely.
        /// </summary>
        protected void resetRenderStates()
        {
            Engine.GraphicsDevice.BlendState = BlendState.Opaque;
            Engine.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        #region Transition Methods
        /// <summary>
        /// Helps with determining when an dynamically updating transition should stop.
        /// </summary>
        protected bool updateTransition(GameTime gameTime, TimeSpan time)
        {

            //Update the transition position.
            float transitionDelta;

            // The delta is the fraction of the time span that the last frame used. For a 500 ms
            // span and 16.67 ms frames it is about 0.033, so about 30 calls take the position from
            // 1 to 0. A zero span gives a delta of 1, which finishes on the first call.
            if (time != TimeSpan.Zero)
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            else
                transitionDelta = 1f;

            transitionPosition -= transitionDelta;

            //If the values are suddenly negative, the animation needs to stop and reset.
            if (transitionPosition <= 0)
            {
                // Clamps an overshoot such as -0.02 back to 0; the method itself never sets the
                // position back to 1.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            //Otherwise, everything is fine so return true.
            return true;
        }
        #endregion
        #endregion
    }
}
