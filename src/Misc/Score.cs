/*
 * Keeps a running score in which each correct answer adds more the longer the current streak is.
 */
namespace TestOverheadGame.Misc
{
    class Score
    {
        int score;
        int streak;

        int levelNum;
        int levelDiff;

        public Score(int levelDiff)
        {
            score = 0;
            streak = 0;

            levelNum = 0;
            this.levelDiff = levelDiff;

        }
        /// <summary>
        /// Carries the score and streak over into a new level.
        /// </summary>
        public Score(Score score, int levelNum, int levelDiff)
        {
            this.score = score.getScore();
            this.streak = score.getStreak();
            this.levelNum = levelNum;
            this.levelDiff = levelDiff;
        }

        public void increaseScore()
        {
            streak++;
            // For example, the third correct answer in a row at levelDiff 1 and levelNum 2 adds 3
            // * (2 + 2 + 1) = 15.
            this.score = streak * (levelDiff * 2 + levelNum + 1) + score;
        }

        public void breakScoreStreak()
        {
            streak = 0;
        }

        public int getScore()
        {
            return this.score;
        }
        public int getStreak()
        {
            return this.streak;
        }

    }
}
