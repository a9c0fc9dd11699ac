/*
 * Base for sprites that move cell by cell on a Grid, keeping an integer cell in positionOnGrid
 * alongside the pixel position in posX and posY. The constructor sets the top-left corner so the
 * sprite is centred on its start cell. Queued directions are kept in moveList. Each moveCharX or
 * moveCharY call advances a tenth of a cell pitch, and it removes the front entry when the sprite
 * lands on a neighbouring cell or when the move would leave the grid. Callers must therefore only
 * call them while moveList holds an entry.
 */
using System;
using System.Collections.Generic;
using Innovation;
using InnovationEngine.Components.Objects2D;
using Microsoft.Xna.Framework;

namespace TestOverheadGame
{
    public class GridChar : AnimatedSprite
    {
        #region Direction Enum
        protected enum MoveDirections
        {
            Up, Down, Left, Right
        };
        #endregion

        #region Public Fields
        /// <summary>
        /// Cell coordinates are stored as floats, and the move methods cast them to int when asking
        /// the grid for cell centres.
        /// </summary>
        public Vector2 positionOnGrid;
        #endregion

        #region Protected Fields
        protected Grid grid;
        /// <summary>
        /// Field initialisers run before the base constructor, so these services must be registered
        /// with Engine.Services before any GridChar is created.
        /// </summary>
        protected KeyboardDevice keyboard = Engine.Services.GetService<KeyboardDevice>();
        protected GamepadDevice[] gamePad = Engine.Services.GetService<GamepadDevice[]>();
        /// <summary>
        /// The front entry is the move in progress.
        /// </summary>
        protected List<MoveDirections> moveList = new List<MoveDirections>();
        #endregion

        #region Constructors
        /// <summary>
        /// startPosX and startPosY are cell indices; the base receives them as a pixel position,
        /// which constructorHelper then replaces.
        /// </summary>
        public GridChar(Grid grid, int startPosX, int startPosY, int width, int height,
            string spriteFilename, Screen parent)
            : base(startPosX, startPosY, width, height, spriteFilename, parent)
        {
            constructorHelper(grid, startPosX, startPosY);
        }

        void constructorHelper(Grid grid, int startPosX, int startPosY)
        {
            this.positionOnGrid = new Vector2(startPosX, startPosY);
            this.grid = grid;
            // The pixel position starts at the centre of the start cell.
            Vector2 tempPos = grid.calculateGridPointCenter(startPosX, startPosY);
            this.posX = tempPos.X - Width / 2f;
            this.posY = tempPos.Y - Height / 2f;
        }
        #endregion

        /// <summary>
        /// Moves only inside columns 0 to grid.CellCount - 1. A move toward the edge from a border
        /// column is discarded without any movement.
        /// </summary>
        protected virtual void moveCharX(float dir)
        {
            if ((positionOnGrid.X > 0 && dir < 0) || 
                (positionOnGrid.X < grid.CellCount - 1 && dir > 0))
            {
                float moveStep = MathHelper.Lerp(0, grid.CellLength + grid.BorderWidth, 0.1f);
                this.posX += (dir * moveStep);
                // Arrival is tested against both neighbours, whatever the direction. For example,
                // moving right from column 2, the step that brings the rounded posX to column 3's
                // top-left x sets positionOnGrid.X to 3.
                if (Math.Round(this.posX, 1) == 
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X + 1, 
                        (int)positionOnGrid.Y).X - this.Width/2f, 1))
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
                this.moveList.RemoveAt(0);
            
        }

        /// <summary>
        /// Vertical twin of moveCharX, with the same 0 to grid.CellCount - 1 bounds and the same
        /// arrival test applied to posY.
        /// </summary>
        protected virtual void moveCharY(float dir)
        {
            if ((positionOnGrid.Y > 0 && dir < 0) ||
                (positionOnGrid.Y < grid.CellCount - 1 && dir > 0))
            {
                float moveStep = MathHelper.Lerp(0, grid.CellLength + grid.BorderWidth, 0.1f);
                this.posY += (dir * moveStep);
                if (Math.Round(this.posY, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X,
                        (int)positionOnGrid.Y + 1).Y - this.Height/2f, 1))
                {
                    positionOnGrid.Y += dir;
                    moveList.RemoveAt(0);
                }
                else if (Math.Round(this.posY, 1) ==
                        Math.Round(grid.calculateGridPointCenter((int)positionOnGrid.X,
                        (int)positionOnGrid.Y - 1).Y - this.Height/2f, 1))
                {
                    positionOnGrid.Y += dir;
                    moveList.RemoveAt(0);
                }
            }
            else
                this.moveList.RemoveAt(0);
        }
    }
}
