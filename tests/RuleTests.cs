/*
 * Tests the game's rules under xUnit: the level rule's judging, naming and target range, score
 * streaks, grid arithmetic and completion, spawner timing and cleanup, player placement, and the
 * screen stack's draw order and update blocking. Pure rules are built directly. Anything that
 * needs the engine goes through the shared GameFixture: Run executes a delegate on the game thread
 * and hands back its value, and WaitFrames lets frames pass. All tests share one game through the
 * "game" collection, so engine tests start from BackToTitle and remove the screens they add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Innovation;
using InnovationEngine.Framework.GameScreens;
using Microsoft.Xna.Framework;
using TestOverheadGame.Entities.EnemyEntities;
using TestOverheadGame.Entities.Enemies;
using TestOverheadGame.Misc;
using Xunit;

namespace TestOverheadGame.Tests
{
    /// <summary>
    /// The rules the jobs rest on: judging, scoring, the grid, the spawner and the screen stack.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        readonly GameFixture game;

        public RuleTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Judges a cell's text the way the how-to-play rules say, independently of the game.
        /// </summary>
        public static bool Expected(GameModes mode, int target, int difficulty, string text)
        {
            // Removing empty entries lets one parse handle both "8 - 3" and the three-line "8\n
            // -\n3" layout, each giving the parts ["8", "-", "3"].
            string[] parts = text.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // A single part is a plain number; otherwise the middle part picks addition or
            // subtraction, so "9 - 3" gives 6.
            double value = parts.Length == 1 ? double.Parse(parts[0])
                : parts[1] == "+" ? double.Parse(parts[0]) + double.Parse(parts[2]) : double.Parse(parts[0]) - double.Parse(parts[2]);
            switch (mode)
            {
                case GameModes.Multiples:
                    return value % target == 0;
                case GameModes.Factors:
                    // Zero is never a factor, and the check also keeps the modulo from dividing by
                    // zero.
                    return value != 0 && target % value == 0;
                case GameModes.Primes:
                    // The value >= 2 test runs first, so Range never gets a negative count; for 2
                    // the range is empty and All returns true.
                    return value >= 2 && Enumerable.Range(2, (int)value - 2).All(divisor => value % divisor != 0);
                case GameModes.Equality:
                    return value == target;
                default:
                    // Any other mode is judged as inequality.
                    return value != target;
            }
        }

        [Theory]
        [InlineData(GameModes.Multiples, 6, 18f, true)]
        [InlineData(GameModes.Multiples, 6, 0f, true)]
        [InlineData(GameModes.Multiples, 6, 15f, false)]
        [InlineData(GameModes.Factors, 12, 4f, true)]
        [InlineData(GameModes.Factors, 12, 5f, false)]
        [InlineData(GameModes.Factors, 12, 0f, false)]
        [InlineData(GameModes.Primes, 0, 7f, true)]
        [InlineData(GameModes.Primes, 0, 1f, false)]
        [InlineData(GameModes.Primes, 0, 2f, true)]
        [InlineData(GameModes.Primes, 0, 25f, false)]
        [InlineData(GameModes.Equality, 9, 9f, true)]
        [InlineData(GameModes.Equality, 9, 8f, false)]
        [InlineData(GameModes.Inequality, 9, 8f, true)]
        [InlineData(GameModes.Inequality, 9, 9f, false)]
        public void LevelRuleJudgesEachMode(GameModes mode, int target, float cell, bool right)
        {
            // The constructor draws a target of its own, so the test overwrites NumberToMatch
            // before judging.
            LevelRule rule = new LevelRule(mode, 0);
            rule.NumberToMatch = target;
            Assert.Equal(right, rule.determineResult(cell));
        }

        [Theory]
        [InlineData(GameModes.Multiples, "Multiples of 7", "is not a multiple of")]
        [InlineData(GameModes.Factors, "Factors of 7", "is not a factor of")]
        [InlineData(GameModes.Primes, "Primes", "is not a prime")]
        [InlineData(GameModes.Equality, "Equals 7", "does not equal")]
        [InlineData(GameModes.Inequality, "Not Equal to 7", "does equal")]
        public void LevelRuleNamesItsModeAndAWrongAnswer(GameModes mode, string title, string wrong)
        {
            LevelRule rule = new LevelRule(mode, 3);
            rule.NumberToMatch = 7;
            // The titles for multiples, factors and both equality modes include the target 7; the
            // primes title has no number.
            Assert.Equal(title, rule.getModeType());
            Assert.Equal(wrong, rule.getMessageForIncorrect());
        }

        [Fact]
        public void LevelRuleTargetIsNeverZeroOrOneAndMultiplesStayBelowTen()
        {
            // The target is random, so 200 draws sample it, and every one must fall in 2 to 9.
            for (int i = 0; i < 200; i++)
            {
                int target = new LevelRule(GameModes.Multiples, 4).NumberToMatch;
                Assert.InRange(target, 2, 9);
            }
        }

        [Fact]
        public void ScoreGrowsWithTheStreakAndCarriesIntoTheNextLevel()
        {
            Score score = new Score(1);
            score.increaseScore();
            score.increaseScore();
            // The first hit is worth 3 and the second 6, giving 9.
            Assert.Equal(3 + 6, score.getScore());

            score.breakScoreStreak();
            score.increaseScore();
            // After the streak breaks, the next hit is worth 3 again, giving 9 + 3 = 12.
            Assert.Equal(12, score.getScore());

            // The new Score starts from the old total of 12, so one hit adds 2 * 5 = 10, for 22.
            Score next = new Score(score, 2, 1);
            next.increaseScore();
            Assert.Equal(12 + 2 * 5, next.getScore());
        }

        /// <summary>
        /// Builds a grid for the rule on a screen of its own and runs the check on the game thread.
        /// </summary>
        T OnGrid<T>(GameModes mode, int difficulty, int target, Func<Grid, T> check)
        {
            // Going back to the title first gives each grid test the same screen stack to start
            // from.
            game.BackToTitle();
            return game.Run(() =>
            {
                LevelRule rule = new LevelRule(mode, difficulty);
                // The grid needs a parent screen, so it gets a throwaway "gridTest" screen that is
                // removed by name after the check.
                Grid grid = new Grid(7, 5f, rule, TOGGlobalGameState.grid7x7, new GameScreen("gridTest"));
                // Setting the target after the grid is built replaces the random target, so the
                // check judges cells against a known number.
                rule.NumberToMatch = target;
                T result = check(grid);
                Engine.ScreenCollection.Remove("gridTest");
                return result;
            });
        }

        [Theory]
        [InlineData(1, "8 - 3", "2 + 3", "9 - 3")]
        [InlineData(2, "8\n -\n3", "2\n +\n3", "9\n -\n3")]
        public void GridJudgesSumsOnOneLineAndOnThree(int difficulty, string difference, string sum, string wrong)
        {
            // Each text is written into the same cell in turn and judged at once. With a target of
            // 5, 8 - 3 and 2 + 3 are right and 9 - 3 is wrong.
            bool[] judged = OnGrid(GameModes.Equality, difficulty, 5, grid =>
                new[] { difference, sum, wrong }.Select(text =>
                {
                    grid.GridValues[3, 4].Text = text;
                    return grid.doMathAtCell(3, 4);
                }).ToArray());
            Assert.Equal(new[] { true, true, false }, judged);
        }

        [Fact]
        public void GridIsCompletedOnlyWhenNoRightNumberIsLeft()
        {
            bool[] completed = OnGrid(GameModes.Multiples, 0, 3, grid =>
            {
                // Clearing all 49 cells leaves nothing behind that could count as a right answer.
                for (int column = 0; column < 7; column++)
                    for (int row = 0; row < 7; row++)
                        grid.removeCellData(column, row);
                // 4 is not a multiple of 3, so a grid holding only 4 still counts as completed.
                grid.GridValues[6, 6].Text = "4";
                bool onlyWrongLeft = grid.isLevelCompleted();
                // 9 is a multiple of 3, so the grid is no longer completed.
                grid.GridValues[0, 5].Text = "9";
                return new[] { onlyWrongLeft, grid.isLevelCompleted() };
            });
            Assert.Equal(new[] { true, false }, completed);
        }

        /// <summary>
        /// The cases trace max(1, 10 - difficulty - level): 10 - 0 - 0 = 10, 10 - 4 - 4 = 2, 10 - 4
        /// - 5 = 1, and 10 - 4 - 8 = -2, which is clamped to 1.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 10)]
        [InlineData(4, 4, 2)]
        [InlineData(4, 5, 1)]
        [InlineData(4, 8, 1)]
        public void SpawnerWaitsTenSecondsLessDifficultyAndLevelButAtLeastOne(int difficulty, int level, int seconds)
        {
            // The interval is a private field, so it is read by name through GameFixture.Field.
            TimeSpan interval = OnGrid(GameModes.Multiples, difficulty, 2, grid =>
                GameFixture.Field<TimeSpan>(new EnemySpawner(difficulty, level, grid, grid.Parent), "timeBetweenSpawns"));
            Assert.Equal(TimeSpan.FromSeconds(seconds), interval);
        }

        [Fact]
        public void SpawnerDropsEveryEnemyFlaggedForRemovalAndKeepsTheRest()
        {
            bool[] left = OnGrid(GameModes.Multiples, 0, 2, grid =>
            {
                EnemySpawner spawner = new EnemySpawner(0, 0, grid, grid.Parent);
                // One enemy is kept and two are flagged, so a pass that removed only one flagged
                // enemy would leave two entries and fail.
                foreach (bool flagged in new[] { false, true, true })
                {
                    Enemy enemy = new EnemyStraightMover(grid, 100, 100, 5, "Content/gameArt/enemies/enemy1/enemyStraightAnimation", grid.Parent);
                    enemy.removeFlag = flagged;
                    spawner.EnemyList.add(enemy);
                }
                // A single update must drop both flagged enemies, leaving one entry whose flag is
                // false.
                spawner.update();
                return spawner.EnemyList.listOfComponents.Select(enemy => ((Enemy)enemy).removeFlag).ToArray();
            });
            Assert.Equal(new[] { false }, left);
        }

        [Fact]
        public void PlayerStartsOnItsStartCellAndMayHaveNoMunchCallback()
        {
            (Vector2 centre, Vector2 cell) = OnGrid(GameModes.Multiples, 0, 2, grid =>
            {
                // The munch callback is null. The test expects the player to be placed at the grid
                // point (2, 3).
                Player player = new Player(null, grid, 3, 2, 3, 70, 70, "Content/gameArt/player/playerAnimation", grid.Parent);
                // Adding 35, half the 70-pixel size, turns the player's top-left corner into its
                // centre, which must equal the grid's centre for that point.
                return (new Vector2(player.X + 35, player.Y + 35), grid.calculateGridPointCenter(2, 3));
            });
            Assert.Equal(cell, centre);
        }

        /// <summary>
        /// Probe logs "update" plus its name on each update and its bare name on each draw, so
        /// tests can read both the order and the count of calls from one shared list.
        /// </summary>
        class Probe : Component
        {
            readonly List<string> log;
            readonly string name;

            public Probe(Screen parent, List<string> log, string name, int drawOrder)
                : base(parent)
            {
                this.log = log;
                this.name = name;
                DrawOrder = drawOrder;
            }

            public override void Update()
            {
                log.Add("update " + name);
            }

            public override void Draw()
            {
                log.Add(name);
            }
        }

        [Fact]
        public void ScreenDrawsByDrawOrderAndLaterAddedFirstAmongEquals()
        {
            // The probes are created and drawn inside one Run call, so the log is complete when it
            // comes back.
            List<string> drawn = game.Run(() =>
            {
                List<string> log = new List<string>();
                Screen screen = new GameScreen("drawTest");
                new Probe(screen, log, "first", 0);
                new Probe(screen, log, "second", 0);
                new Probe(screen, log, "behind", -1);
                new Probe(screen, log, "hidden", 0).Visible = false;
                // The predicate filters out the hidden probe. DrawOrder -1 draws first, and of the
                // two probes at 0, the one added later draws first.
                screen.Draw(component => component.Visible);
                Engine.ScreenCollection.Remove(screen);
                return log;
            });
            Assert.Equal(new[] { "behind", "second", "first" }, drawn);
        }

        [Fact]
        public void BlockingScreensStopUpdatesAndInputBelowThemAndDisabledOnesLeave()
        {
            // The log is written on the game thread, so each read of it below also goes through
            // Run.
            game.BackToTitle();
            List<string> log = new List<string>();
            GameScreen lower = game.Run(() =>
            {
                GameScreen screen = new GameScreen("lower");
                new Probe(screen, log, "lower", 0);
                return screen;
            });
            // Two frames are allowed so the lower screen's probe has time to update at least once.
            game.WaitFrames(2);
            Assert.Contains("update lower", game.Run(() => log.ToArray()));

            MenuScreen menu = game.Run(() =>
            {
                MenuScreen screen = new MenuScreen("menu", "", false);
                screen.BlocksUpdate = true;
                return screen;
            });
            // The count is taken two frames after the menu appears, so any update that started
            // before the block took hold is already included; the three frames after that must add
            // none.
            game.WaitFrames(2);
            int count = game.Run(() => log.Count(entry => entry == "update lower"));
            game.WaitFrames(3);
            Assert.Equal(count, game.Run(() => log.Count(entry => entry == "update lower")));
            Assert.True(game.Run(() => lower.InputDisabled));

            // Disabling the menu and checking the collection happen in one Run call, so the check
            // sees the collection while that pass is still running, before any later frame.
            bool keptDuringPass = game.Run(() =>
            {
                menu.Disable();
                return Engine.ScreenCollection.Contains("menu");
            });
            Assert.True(keptDuringPass);
            game.WaitFrames(2);
            // After two more frames the menu is gone, the lower screen takes input again, and its
            // updates resume.
            Assert.False(game.Run(() => Engine.ScreenCollection.Contains("menu")));
            Assert.False(game.Run(() => lower.InputDisabled));
            Assert.True(game.Run(() => log.Count(entry => entry == "update lower")) > count);

            bool removedAtOnce = game.Run(() =>
            {
                // A plain Screen, unlike the menu, is expected to leave the collection as soon as
                // Disable returns.
                Screen plain = new Screen("plain");
                plain.Disable();
                return !Engine.ScreenCollection.Contains("plain");
            });
            Assert.True(removedAtOnce);
            // Returning to the title leaves the shared game ready for the next test in the
            // collection.
            game.BackToTitle();
        }
    }
}
