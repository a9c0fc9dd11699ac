/*
 * Holds a level's mode, difficulty and randomly chosen target number, and judges numbers against
 * them. The constructor picks the target range from mode and difficulty. determineResult applies
 * the mode's test, using IsPrime for Primes, while getModeType and getMessageForIncorrect supply
 * matching display text.
 */
using System;

namespace TestOverheadGame
{
    /* 
     * 
     * Multiples: does a grid point divide into the number?
     * Factors: does the number divide into the grid point?
     * Primes: is it prime?
     * Equality: does grid point + or - something equal the an X?
     * Inequality: does grid point + or - something NOT equal the an X?
     */


    public enum GameModes { Multiples, Factors, Primes, Equality, Inequality};
    
    public class LevelRule
    {
        GameModes gameMode;
        int numberToMatch;
        int difficulty;
        Random random;

        public GameModes GameMode
        {
            get { return gameMode; }
            set { gameMode = value; }
        }

        public int NumberToMatch
        {
            get { return numberToMatch; }
            set { numberToMatch = value; }
        }

        public int Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }




        public LevelRule(GameModes gameModeIn, int difficultyIn)
        {
            gameMode = gameModeIn;
            difficulty = difficultyIn;
            random = new Random();
            // Target range: difficulty 0 or Factors uses [0, 10^(difficulty + 1)), Multiples above
            // difficulty 0 uses [0, 10), and the rest use [0, 10^difficulty). For example, Factors
            // at difficulty 1 draws a target under 100.
            if (difficultyIn == 0 || gameMode.Equals(GameModes.Factors))
            {
                numberToMatch = (int)(random.NextDouble() * Math.Pow(10, difficultyIn + 1));
            }
            else if (gameMode.Equals(GameModes.Multiples))
            {
                numberToMatch = (int)(random.NextDouble() * Math.Pow(10, 1));
            }
            else
            {
                numberToMatch = (int)(random.NextDouble() * Math.Pow(10, difficultyIn));
            }

            // 0 and 1 become 5 and 6, so a newly built rule's target is at least 2.
            if (numberToMatch == 0 || numberToMatch == 1)
            {
                numberToMatch += 5;
            }
            
        }

        public string getModeType()
        {
            switch (gameMode)
            {
                case GameModes.Multiples:
                    return "Multiples of " + numberToMatch;
                case GameModes.Factors:
                    return "Factors of " + numberToMatch;
                case GameModes.Primes:
                    return "Primes";
                case GameModes.Equality:
                    return "Equals " + numberToMatch;
                case GameModes.Inequality:
                    return "Not Equal to " + numberToMatch;

                default:
                    return "";


            }

        }

        //true if correct, false if incorrect
        public bool determineResult(float numIn)
        {
            switch (gameMode)
            {
                case GameModes.Multiples:
                    if (numIn % numberToMatch == 0)
                    {
                        return true;
                    }
                    return false;
                case GameModes.Factors:
                    // For a cell value of 0, the float remainder is NaN, which does not equal 0,
                    // so 0 is not counted as a factor.
                    if (numberToMatch % numIn == 0)
                    {
                        return true;
                    }
                    return false;
                case GameModes.Primes:
                    // The float is truncated toward zero before testing.
                    if (IsPrime((int)numIn))
                    {
                        return true;
                    }
                    return false;
                case GameModes.Equality:
                    if (numberToMatch == numIn)
                    {
                        return true;
                    }
                    return false;
                case GameModes.Inequality:
                    if (numberToMatch != numIn)
                    {
                        return true;
                    }
                    return false;

                default:
                    return false;


            }

        }


        public string getMessageForIncorrect()
        {
            if (gameMode.Equals(GameModes.Equality))
            {
                return ("does not equal");
            }
            else if (gameMode.Equals(GameModes.Inequality))
            {
                return ("does equal");
            }
            else if (gameMode.Equals(GameModes.Factors))
            {
                return ("is not a factor of");
            }
            else if (gameMode.Equals(GameModes.Multiples))
            {
                return ("is not a multiple of");
            }
            else if (gameMode.Equals(GameModes.Primes))
            {
                return ("is not a prime");
            }

            return "";
        }

        /// <summary>
        /// Even numbers are prime only when equal to 2. Odd ones are tried against odd divisors
        /// from 3 up to the truncated square root. For example, 9 has root 3 and fails on 3, while
        /// 7 has root 2, so the loop is empty and 7 passes.
        /// </summary>
        public static bool IsPrime(int candidate)
        {
            // Test whether the parameter is a prime number.
            if ((candidate & 1) == 0)
            {
                if (candidate == 2)
                    return true;
                else
                    return false;
            }
            // Note:
            // ... Odd divisors are tested up to the square root.
            // ... Also we exclude 1 at the very end.
            for (int i = (int)Math.Sqrt(candidate), j = 3; j <= i; j += 2)
            {
                 
                if ((candidate % j) == 0)
                    return false;
            }
            // 1 gets past the loop because its root bound of 1 is below 3, so it is rejected here.
            if (candidate == 1)
            {
                return false;
            }
            return true;
        }
  
    }
}
