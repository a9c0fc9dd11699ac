/*
 * Builds and checks a square board of number cells drawn over a texture that is centered on the
 * virtual screen. The constructor derives the cell size from the texture width and takes the
 * shared GameText array from global state. It fills that array with values generated from the
 * LevelRule, then plants one cell that is sure to satisfy the rule. During play, doMathAtCell
 * evaluates one cell's text through levelRule.determineResult, and removeCellData blanks a cell.
 * isLevelCompleted scans for any nonempty cell that still satisfies the rule. The position helpers
 * turn a grid index into a pixel center for callers.
 */
using System;
using System.Linq;
using Innovation;
using InnovationEngine.Components.Objects2D;
using InnovationEngine.Framework.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using TestOverheadGame.Misc;
using Microsoft.Xna.Framework.Audio;


namespace TestOverheadGame
{
    //Creates the grid, will use cells to determine the attributes of each grid.
    public class Grid : Sprite
    {

        /// <summary>
        /// Holds the mode, target number and difficulty that both generation and checking read.
        /// </summary>
        private LevelRule levelRule;

        private int cellCount; 
        /// <summary>
        /// Side of one square cell in pixels, derived in the constructor. Borders sit between cells
        /// and around the outer edge.
        /// </summary>
        private float cellLength; 
        private float borderWidth;
        
        /// <summary>
        /// Indexed [x, y]: the first index selects the column, matching the xGridPos argument of
        /// the position helpers.
        /// </summary>
        private GameText[,] gridValues;
        private Screen screenParent;
 
        private SpriteFont font;


        public LevelRule LevelRule
        {
            get { return levelRule; }
            set { levelRule = value; }
        }

        public int CellCount
        {
            get { return cellCount;}
            set { cellCount = value; }
        }

        public float CellLength
        {
            get { return cellLength; }
            set { cellLength = value; }
        }

        public float BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        public GameText[,] GridValues
        {
            get { return gridValues; }
            set { gridValues = value; }
        }

        public int gridWidthInPixels()
        {
            // Board size comes from the texture passed to the base constructor, which is why
            // cellLength can be computed from it in the constructor body.
            return SpriteTexture2D.Width;
        }

        public int gridHeightInPixels()
        {
            return SpriteTexture2D.Height;
        }

        public GameModes getGameMode()
        {
            return levelRule.GameMode;
        }

        public int getLevelDifficulty()
        {
            return levelRule.Difficulty;
        }

        //used to randomize the numbers in the grid 
        Random random = new Random();


        //Create the Grid
 
        public Grid(int cellCountIn, float borderWidthIn, LevelRule levelRuleIn, Texture2D texture, Screen parent)
            : base(0, 0, texture, parent)
        {
            screenParent = parent;
            
            cellCount = cellCountIn;
            // A row holds cellCount cells and cellCount + 1 borders. For example, a 600 px texture
            // with 6 cells and 6 px borders gives (600 - 42) / 6 = 93 px. The division is in
            // floating point because the border is a float.
            cellLength = (gridWidthInPixels() - ((cellCount + 1) * borderWidthIn)) / cellCount;
            borderWidth = borderWidthIn;
            levelRule = levelRuleIn;
            font = Misc.TOGGlobalGameState.menuFont;


            // Centers the board horizontally. Vertically it is centered and then pushed down by
            // 1/70 of the virtual height, about 15 px on a screen 1080 high.
            posX = (int)(Engine.VirtualResolution.X / 2 - (gridWidthInPixels() / 2));
            posY = (int)(Engine.VirtualResolution.Y / 2 - (gridHeightInPixels() / 2) + Engine.VirtualResolution.Y / 70);

            // This array is shared with global state and must be assigned before
            // populateCellsWithNumbers, which writes into its existing GameText objects rather
            // than creating new ones.
            gridValues = Misc.TOGGlobalGameState.gridValues;
            populateCellsWithNumbers();
        }

        //Cell methods
        public void removeCellData(int i, int j)
        {
            // A cleared cell has empty text, which isLevelCompleted skips.
            gridValues[i, j].clearText();
        }

        /* returns true if the condition is satisified
         * 
         * 
         * 
         */
        public bool doMathAtCell(int i, int j)
        {
            if (levelRule.GameMode.Equals(GameModes.Equality) ||
                levelRule.GameMode.Equals(GameModes.Inequality))
            {
                
                // Equation cells hold "a op b". Stacked layouts (difficulty 2 or more) split on
                // newlines into "a", " op", "b", and flat ones split on spaces into "a", "op",
                // "b". For example, "12\n +\n5" yields 12, " +" and 5, and the result is 17.
                String text = gridValues[i, j].Text;

                char[] delimiterChars = { '\n' };
                char[] delimiter = { ' ' };

                String[] textValues;

                //checks for the kind of level, vert or hori
                if (levelRule.Difficulty + 1 > 2)
                    textValues = text.Split(delimiterChars);
                else
                    textValues = text.Split(delimiter);

                //gets the middle operator
                String operation = textValues[1];

                // Convert.ToSingle parses with the current culture; generated cells contain only
                // non-negative integers.
                Single number1 = Convert.ToSingle(textValues[0]);
                Single number2 = Convert.ToSingle(textValues[2]);

                // Both spellings of plus are accepted because the stacked layout keeps a leading
                // space. Anything else is treated as minus.
                if (operation.Equals(" +") || operation.Equals("+"))
                {
                    return levelRule.determineResult(number1 + number2);
                }
                else
                    return levelRule.determineResult(number1 - number2);
            }
            // Other modes keep a single number per cell, which is passed straight to the rule.
            return levelRule.determineResult(Convert.ToSingle(gridValues[i, j].Text));
        }


        //fills the grid with numbers that match the level's parameters to assure that the level can be done potentially
        private void populateCellsWithNumbers()
        {
            for (int i = 0; i < cellCount; i++)
            {
                
                for (int j = 0; j < cellCount; j++)
                {
                    // Every cell is filled here, including the one later overwritten with the
                    // guaranteed answer.
                    Vector2 initialPos = calculateGridPointCenterForNumbers(i, j);
                    String valueCreated = "";
                    
                    //puts in one correct answer and the rest are random
                    if (levelRule.GameMode.Equals(GameModes.Equality)
                        || levelRule.GameMode.Equals(GameModes.Inequality))
                    {
                        // num1 is in [0, 10^(difficulty + 1)), and num2 is chosen so that num1 -
                        // num2 equals the target. For example, at difficulty 1 with target 7, num1
                        // 42 and num2 35 give "42 - 35" = 7.
                        int num1 = (int)(Math.Pow(10, levelRule.Difficulty + 1) * random.NextDouble());
                        int num2 = num1 - levelRule.NumberToMatch;

                        // Equality adds a second random amount 60% of the time, and Inequality 40%
                        // of the time, moving the result away from the target. Since num2 is
                        // already fixed, 42 raised to 102 gives 102 - 35 = 67.
                        if (levelRule.GameMode.Equals(GameModes.Equality))
                        {
                            double randNum = random.NextDouble();
                            if (randNum >= 0.4)
                                num1 = num1 + (int)(Math.Pow(10, levelRule.Difficulty + 1)
                                    * random.NextDouble());
                        }
                        else if (levelRule.GameMode.Equals(GameModes.Inequality))
                        {
                            double randNum = random.NextDouble();
                            if (randNum >= 0.6)
                                num1 = num1 + (int)(Math.Pow(10, levelRule.Difficulty + 1)
                                    * random.NextDouble());
                        }



                        // A negative num2 is shown as addition. For example, num1 3 with target 7
                        // gives num2 -4, written as "3 + 4", which still evaluates to 7 in
                        // doMathAtCell.
                        if (num2 >= 0)
                        {
                            if (levelRule.Difficulty + 1 > 2)
                                valueCreated = String.Concat(num1.ToString(), "\n -\n", (num2).ToString());
                            else
                                valueCreated = String.Concat(num1.ToString(), " - ", (num2).ToString());
                        }
                        else
                        {
                            num2 *= -1;
                            if (levelRule.Difficulty + 1 > 2)
                                valueCreated = String.Concat(num1.ToString(), "\n +\n", (num2).ToString());
                            else
                                valueCreated = String.Concat(num1.ToString(), " + ", (num2).ToString());
                        }
                        

                        
                    }
                    //used to make multiples and factors more legible and have a shot of winning
                    else if ((levelRule.GameMode.Equals(GameModes.Factors)) && (levelRule.Difficulty > 0) && (levelRule.Difficulty < 2))
                    {
                        // Factors at difficulty 1 splits evenly between [0, 10) and [0, 100).
                        if (random.NextDouble() < 0.50)
                        {
                            valueCreated = ((int)(Math.Pow(10, levelRule.Difficulty)* random.NextDouble())).ToString();
                        }
                        else
                        {
                            valueCreated = ((int)(Math.Pow(10, levelRule.Difficulty + 1) * random.NextDouble())).ToString();
                        }

                    }
                    else if ((levelRule.GameMode.Equals(GameModes.Factors)) && (levelRule.Difficulty > 1))
                    {
                        // Above difficulty 1: 50% fall in [0, 10), 30% in [0, 10^difficulty) and
                        // 20% in [0, 10^(difficulty + 1)). At difficulty 2 these are under 10,
                        // under 100 and under 1000.
                        double randNum = random.NextDouble();
                        if (randNum > 0.2 && randNum <= 0.5)
                        {
                            valueCreated = ((int)(Math.Pow(10, levelRule.Difficulty) * random.NextDouble())).ToString();
                        }
                        else if (randNum > 0.5)
                        {
                            valueCreated = ((int)(Math.Pow(10, 1) * random.NextDouble())).ToString();
                        }
                        else
                        {
                            valueCreated = ((int)(Math.Pow(10, levelRule.Difficulty + 1) * random.NextDouble())).ToString();
                        }

                    }
                    else
                    {
                        // Multiples, Primes and Factors at difficulty 0 all draw from [0,
                        // 10^(difficulty + 1)).
                        valueCreated = ((int)(Math.Pow(10, levelRule.Difficulty + 1) * random.NextDouble())).ToString();
                    }

                    // Centers the text horizontally on the cell point. Y is used as the top of the
                    // text, not its middle.
                    Vector2 textWidthXY = font.MeasureString(valueCreated);

                    gridValues[i, j].X = (int) initialPos.X - (int) textWidthXY.X / 2;
                    gridValues[i, j].Y = (int) initialPos.Y;
                    gridValues[i, j].Text = valueCreated;
                    gridValues[i,j].Parent = screenParent;

                }
            }

            // The guaranteed cell is picked from indices 0 to 5 on each axis.
            int randIntX = (int)(random.NextDouble() * 6);
            int randIntY = (int)(random.NextDouble() * 6);
            Vector2 initPos2 = calculateGridPointCenterForNumbers(randIntX, randIntY);
            String guaranteedCell = "";

            //Makes a random one of the level levelRules's generic type.
            if (levelRule.GameMode.Equals(GameModes.Multiples) || levelRule.GameMode.Equals(GameModes.Factors))
            {
                // The target divides itself, so it satisfies both Multiples and Factors.
                guaranteedCell = levelRule.NumberToMatch.ToString();


            }
            else if (levelRule.GameMode.Equals(GameModes.Primes))
            {

                // The Primes cell is "2", the smallest prime.
                guaranteedCell = "2";
            }
            else if (levelRule.GameMode.Equals(GameModes.Equality))
            {
                // 0 + target equals the target, which satisfies Equality in either layout.
                if (levelRule.Difficulty + 1 > 2)
                    guaranteedCell = String.Concat(0, "\n +\n", levelRule.NumberToMatch.ToString());
                else
                    guaranteedCell = String.Concat(0, " + ", levelRule.NumberToMatch.ToString());
            }
            else if (levelRule.GameMode.Equals(GameModes.Inequality))
            {
                // Both forms differ from the target t. Stacked "1 + t" evaluates to t + 1 and flat
                // "1 - t" to 1 - t, which no integer t equals, so either satisfies Inequality.
                if (levelRule.Difficulty + 1 > 2)
                    guaranteedCell = String.Concat(1, "\n +\n", levelRule.NumberToMatch.ToString());
                else
                    guaranteedCell = String.Concat(1, " - ", levelRule.NumberToMatch.ToString());
            }

            Vector2 initPos2WidthXY = font.MeasureString(guaranteedCell);

            gridValues[randIntX, randIntY].Text = "";
            gridValues[randIntX, randIntY].X = (int)initPos2.X - (int)initPos2WidthXY.X / 2;
            gridValues[randIntX, randIntY].Y = (int)initPos2.Y;
            gridValues[randIntX, randIntY].Text = guaranteedCell;
            gridValues[randIntX, randIntY].Parent = screenParent;


        }

        
        
        


        //Calculates the center of top left coordinates of the grid point
        public Vector2 calculateGridPointCenter(int xGridPos, int yGridPos)
        {
            Vector2 calcVec = new Vector2();
            
            // For example, column 2 with 93 px cells and 6 px borders lies 2*93 + 3*6 + 46.5 =
            // 250.5 px right of the grid's X.
            calcVec.X = this.X + (xGridPos * cellLength + (xGridPos + 1) * borderWidth) + cellLength / 2;
            calcVec.Y = this.Y + (yGridPos * cellLength + (yGridPos + 1) * borderWidth) + cellLength / 2;

            return calcVec;
        }

        //Calculates the center of top left coordinates of the grid point, patches up the offset for the numbers
        private Vector2 calculateGridPointCenterForNumbers(int xGridPos, int yGridPos)
        {
            Vector2 calcVec = new Vector2();
            
            if (levelRule.Difficulty + 1 > 2)
            {
                if (levelRule.GameMode.Equals(GameModes.Equality) || levelRule.GameMode.Equals(GameModes.Inequality))
                {
                    calcVec.X = this.X + (xGridPos * cellLength + (xGridPos + 1) * borderWidth) + cellLength / 2;
                    // Stacked equations span three lines, so their top is placed at a third of the
                    // cell instead of half, which moves them up by a sixth of a cell.
                    calcVec.Y = this.Y + (yGridPos * cellLength + (yGridPos + 1) * borderWidth) + cellLength / 3;
                }
                else
                {
                    calcVec.X = this.X + (xGridPos * cellLength + (xGridPos + 1) * borderWidth) + cellLength / 2;
                    calcVec.Y = this.Y + (yGridPos * cellLength + (yGridPos + 1) * borderWidth) + cellLength / 2;

                }
            }
            else
            {
                calcVec.X = this.X + (xGridPos * cellLength + (xGridPos + 1) * borderWidth) + cellLength / 2;
                calcVec.Y = this.Y + (yGridPos * cellLength + (yGridPos + 1) * borderWidth) + cellLength / 2;

            }

            return calcVec;
        }

        

        //return true if completed
        public bool isLevelCompleted()
        {
            for (int i = 0; i < cellCount; i++)
            {

                for (int j = 0; j < cellCount; j++)
                {
                    // Empty cells are skipped, and the first remaining cell that satisfies the
                    // rule means the level is not done. For example, with Multiples of 5 and only
                    // "12" and "7" left, the method returns true.
                    if (!gridValues[i, j].Text.Equals(""))
                    {
                        if (doMathAtCell(i, j))
                        {
                            return false;
                        }
                    }
                        
                
                }
            }

            return true;
        }
    }
}
