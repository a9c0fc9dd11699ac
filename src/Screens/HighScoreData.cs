/*
 * Holds ten high-score rows as parallel arrays, where slot i of PlayerName, Score, Level, GameMode
 * and Difficulty together form one entry. Equality compares only PlayerName, Score and Level slot
 * by slot. The hash uses the first slot of those same three arrays, so equal objects get equal
 * hashes.
 */
using System;
using System.Xml.Serialization;

namespace TestOverheadGame.Screens
{
    public class HighScoreData : IEquatable<HighScoreData>
    {
        public String[] PlayerName;
        public Int32[] Score;
        public Int32[] Level;
        public String[] GameMode;
        public Int32[] Difficulty;

        /// <summary>
        /// Set to the array length, 10, by the constructor.
        /// </summary>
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

        /// <summary>
        /// Requires the exact type, so an instance of a subclass never equals a HighScoreData.
        /// </summary>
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

            // PlayerName, Score and Level are compared by contents.
            return ArraysEqual(other.PlayerName, PlayerName) && ArraysEqual(other.Score, Score) && ArraysEqual(other.Level, Level);
        }

        /// <summary>
        /// Mixes the values by multiplying by 397 and XOR-ing. For example, Score[0] = 120 and
        /// Level[0] = 3 are combined with the hash of the first name; a null first name hashes like
        /// an empty string.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash reads the first slot of each compared array, so they must not be empty.
            int result = Score[0];
            result = (result * 397) ^ (PlayerName[0] ?? "").GetHashCode();
            result = (result * 397) ^ Level[0];

            return result;
        }
        /// <summary>
        /// Method to determine if array 1 and array 2 hold equal values slot by slot
        /// </summary>
        public bool ArraysEqual(Array a1, Array a2)
        {
            // Arrays of different lengths are unequal without comparing any slots; otherwise it
            // stops at the first difference. object.Equals compares boxed ints by value and treats
            // two nulls as equal. Neither array may be null.
            if (a1.Length != a2.Length)
                return false;

            for (int i = 0; i < a1.Length; i++)
            {
                if (!object.Equals(a1.GetValue(i), a2.GetValue(i)))
                    return false;
            }

            return true;
        }
    }
}
