using System;
using System.Xml.Serialization;

namespace TestOverheadGame.Screens
{
    /// <summary>
    /// High-score table with ten parallel slots. The entry at index i of each array makes up one
    /// record.
    /// </summary>
    public class HighScoreData : IEquatable<HighScoreData>
    {
        public String[] PlayerName;
        public Int32[] Score;
        public Int32[] Level;
        public String[] GameMode;
        public Int32[] Difficulty;

        public Int32 Count;

        public HighScoreData()
        {
            int scoreCount = 10;

            PlayerName = new String[scoreCount];
            Score = new Int32[scoreCount];
            Level = new int[scoreCount];
            GameMode = new String[scoreCount];
            Difficulty = new int[scoreCount];

            Count = scoreCount;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(HighScoreData))
            {
                return false;
            }

            return Equals((HighScoreData)obj);
        }

        public bool Equals(HighScoreData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // PlayerName is compared by reference, while Score and Level are compared by contents.
            return other.PlayerName.Equals(PlayerName) && ArraysEqual(other.Score, Score) && ArraysEqual(other.Level, Level);
        }

        public override int GetHashCode()
        {
            // The hash reads Score[0], so the Score array must not be empty.
            int result = Score[0];
            result = (result * 397) ^ PlayerName.GetHashCode();
            result = (result * 397) ^ Level.GetHashCode();

            return result;
        }
        /// <summary>
        /// Method to determine if all elements of array 1 are in array 2
        /// </summary>
        public bool ArraysEqual(Array a1, Array a2)
        {
            if (a1.Length != a2.Length)
                return false;

            // Each value only needs some equal value in the other array, so duplicates and order
            // are ignored. Both arrays must hold ints.
            foreach (int val1 in a1)
            {
                bool found = false;
                foreach (int val2 in a2)
                {
                    if (val1 == val2)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        }
    }
}
