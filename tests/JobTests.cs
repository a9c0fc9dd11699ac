/*
 * Drives the running game through its player-facing paths and checks what each one shows, plays,
 * saves or tears down. Every test shares the one GameFixture instance, so state left by one test
 * (the screen stack, static flags, the high-score file) is seen by the next. Most tests begin from
 * BackToTitle or StartLevel to reset the screen stack. They then send keys through X with Press
 * and read game state only inside game.Run, which runs on the game thread between frames. Static
 * flags a test changes are put back in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Innovation;
using InnovationEngine.Components.Objects2D;
using InnovationEngine.Framework.GameScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using TestOverheadGame.Entities;
using TestOverheadGame.Entities.Enemies;
using TestOverheadGame.Misc;
using TestOverheadGame.Screens;
using Xunit;

namespace TestOverheadGame.Tests
{
    /// <summary>
    /// One test for each job a player can reach here, driven by keys through X.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        readonly GameFixture game;

        public JobTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Collects the Text of each visible GameText on the screen, in component order; the HUD
        /// tests rely on index 0 being the rule title and index 1 the score.
        /// </summary>
        static string[] Texts(Screen screen)
        {
            return screen.components.OfType<GameText>().Where(text => text.Visible).Select(text => text.Text).ToArray();
        }

        [Fact]
        public void J01_StartShowsTheTitleOverSetupWithMusicAndTheBuyPrompt()
        {
            // These values come from the fixture's first frames, before any other test has moved
            // the screens, so this test does not depend on test order.
            Assert.Equal(new[] { "backgroundScreen", "gameSetupScreen", "titleSetupScreen" }, game.StartScreens);
            Assert.Equal(new Point(1920, 1080), game.StartBackBuffer);
            Assert.Equal(new[] { "Push A To Start", "How To Play", "Credits" }, game.StartEntries);
            Assert.True(game.StartMenuSongPlaying);
            Assert.True(game.StartBuyShown);
        }

        [Theory]
        [InlineData(1, typeof(HowToPlayScreen))]
        [InlineData(2, typeof(CreditsScreen))]
        public void J02_J03_TitleEntryOpensItsScreenAndBackReturnsToTheTitle(int downs, Type screenType)
        {
            game.BackToTitle();
            // The title entries are Push A To Start, How To Play and Credits, so one down press
            // selects How To Play and two select Credits.
            game.Press(Enumerable.Repeat("s", downs).ToArray());
            game.Press("Return");
            game.WaitFrames(2);

            Assert.Equal(new[] { "backgroundScreen", "gameSetupScreen", screenType.Name },
                game.Run(() => Engine.ScreenCollection.Select(screen => screen.name).ToArray()));
            // Both info screens offer a single Back entry, so the following Return activates it.
            Assert.Equal(new[] { "Back" }, game.Run(() => ((MenuScreen)game.Top).menuEntries.Select(entry => entry.text).ToArray()));

            game.Press("Return");
            game.WaitFrames(2);
            Assert.Equal(new[] { "backgroundScreen", "gameSetupScreen", "titleSetupScreen" },
                game.Run(() => Engine.ScreenCollection.Select(screen => screen.name).ToArray()));
        }

        [Fact]
        public void J04_SetupOffersModesAndDifficultiesAndOnlyMultiplesStartsUnpaid()
        {
            game.BackToTitle();
            game.Press("Return");
            GameSetupScreen setup = (GameSetupScreen)game.TopOnGame();
            Assert.Equal(new[] { "Start Game", "Game Type", "Difficulty", "High Scores", "Options", "Exit Game" },
                game.Run(() => setup.menuEntries.Select(entry => entry.text).ToArray()));
            MenuEntry gameType = setup.menuEntries[1];
            MenuEntry difficulty = setup.menuEntries[2];
            Sprite buy2 = GameFixture.Field<Sprite>(setup, "buySprite2");

            // Two down presses move the cursor from Start Game past Game Type to Difficulty.
            game.Press("s", "s");
            string[] hints = { "diffMessageSprite3", "diffMessageSprite4", "diffMessageSprite5" };
            for (int value = 1; value <= 4; value++)
            {
                game.Press("d");
                Assert.Equal(value, game.Run(() => difficulty.value));
                // Only one hint sprite is visible per value: value 2 shows diffMessageSprite3, 3
                // shows 4, and 4 shows 5; at value 1 the expected array is all false.
                Assert.Equal(hints.Select((hint, index) => index + 2 == value).ToArray(),
                    game.Run(() => hints.Select(hint => GameFixture.Field<Sprite>(setup, hint).Visible).ToArray()));
            }

            // Moves the cursor up to Game Type before cycling the modes.
            game.Press("w");
            // Five right presses step through the four paid modes; the fifth expects Inequality
            // again, so the value stays at the last mode. Every paid mode must show buySprite2 and
            // disable Start Game.
            foreach (GameModes mode in new[] { GameModes.Factors, GameModes.Primes, GameModes.Equality, GameModes.Inequality, GameModes.Inequality })
            {
                game.Press("d");
                Assert.Equal(mode, (GameModes)game.Run(() => gameType.value));
                Assert.True(game.Run(() => buy2.Visible && !setup.menuEntries[0].enabled));
            }
            // Return on the disabled Start Game entry must leave the setup screen on top.
            game.Press("w", "Return");
            Assert.Same(setup, game.TopOnGame());

            // Four left presses bring Game Type back to 0, which hides the buy prompt and enables
            // Start Game again.
            game.Press("s", "a", "a", "a", "a");
            Assert.True(game.Run(() => gameType.value == 0 && !buy2.Visible && setup.menuEntries[0].enabled));
        }

        [Fact]
        public void J05_OptionsTurnMusicOffAndOnAndBackKeepsTheChoice()
        {
            try
            {
                game.BackToTitle();
                // Return opens setup and four down presses reach Options, the fifth setup entry.
                game.Press("Return", "s", "s", "s", "s", "Return");
                // Kept so the test can check later that leaving Options builds a new setup screen
                // rather than returning to this one.
                Screen setup = game.Run(() => Engine.ScreenCollection.OfType<GameSetupScreen>().SingleOrDefault());
                Assert.IsType<OptionsScreen>(game.TopOnGame());

                game.Press("a");
                Assert.True(game.Run(() => MediaPlayer.State == MediaState.Stopped && !TOGGlobalGameState.musicOnOff));
                game.Press("d");
                Assert.True(game.Run(() => MediaPlayer.State == MediaState.Playing && TOGGlobalGameState.musicOnOff));
                // Turns music off again, moves down to Back and activates it, so the off choice
                // must survive the return.
                game.Press("a", "s", "Return");
                game.WaitFrames(2);

                Screen newSetup = game.TopOnGame();
                Assert.IsType<GameSetupScreen>(newSetup);
                Assert.NotSame(setup, newSetup);
                // Only the background and the new setup screen remain on the stack.
                Assert.Equal(2, game.Run(() => Engine.ScreenCollection.Count));
                Assert.False(TOGGlobalGameState.musicOnOff);
            }
            finally
            {
                // musicOnOff is static and the game is shared, so later tests would otherwise
                // start with music off.
                TOGGlobalGameState.musicOnOff = true;
            }
        }

        [Fact]
        public void J06_HighScoresWriteTheDefaultTableOnTheFirstRunAndListIt()
        {
            // Removing the file makes the High Scores screen take its first-run path and write the
            // default table.
            if (File.Exists(game.HighScoresPath))
                File.Delete(game.HighScoresPath);
            game.BackToTitle();
            // Three down presses from Start Game select High Scores.
            game.Press("Return", "s", "s", "s", "Return");
            game.WaitFrames(3);

            Screen table = game.TopOnGame();
            Assert.Equal("highScoresScreen", table.name);
            HighScoreData saved = game.ReadHighScores();
            Assert.Equal(new[] { 20000, 18000, 11300, 6500, 2500, 500, 300, 275, 150, 120 }, saved.Score);
            Assert.Equal("QWE", saved.PlayerName[0]);
            HighScoreData shown = game.Run(() => ((GameOverScreen)table).highScoreData);
            Assert.Equal(saved, shown);
            // Equal hash codes alongside Equals check that HighScoreData defines both consistently
            // for equal contents.
            Assert.Equal(saved.GetHashCode(), shown.GetHashCode());

            string[] rows = game.Run(() => Texts(table));
            Assert.Equal(10, rows.Length);
            // The first and last of the ten rows are checked, showing the row format and that
            // entries are listed highest score first.
            Assert.Equal("QWE / Score: 20000 / Level:5 / Mode: Equality / Difficulty: 5", rows[0]);
            Assert.Equal("YOP / Score: 120 / Level:1 / Mode: Equality / Difficulty: 2", rows[9]);

            game.Press("Return");
            game.WaitFrames(2);
            Assert.IsType<TitleScreen>(game.TopOnGame());
        }

        [Fact]
        public void J07_PlayerWalksTheGridMunchesARightNumberAndLosesALifeOnAWrongOne()
        {
            LevelScreen level = game.StartLevel();
            TestOverheadGameHUD hud = (TestOverheadGameHUD)game.TopOnGame();
            Grid grid = GameFixture.GridOf(level);
            Player player = GameFixture.PlayerOf(level);
            int target = game.Run(() => grid.LevelRule.NumberToMatch);

            Assert.True(game.Run(() => MediaPlayer.Queue.ActiveSong == TOGGlobalGameState.gameSong && MediaPlayer.State == MediaState.Playing));
            // The HUD shows the rule title and the score; the three HUDAnimatedSprite components
            // are counted as lives here, and the 49 non-empty texts are the 7 by 7 grid.
            Assert.Equal(new[] { "Multiples of " + target, "Score: 0" }, game.Run(() => Texts(hud)));
            Assert.Equal(3, game.Run(() => hud.components.OfType<HUDAnimatedSprite>().Count()));
            Assert.Equal(49, game.Run(() => level.components.OfType<GameText>().Count(text => text.Text != "")));

            // Left and up from the starting cell must not move the player, so the grid edge holds
            // it at (0, 0).
            game.Press("a", "w");
            game.WaitFrames(12);
            Assert.Equal(Vector2.Zero, game.Run(() => player.positionOnGrid));
            // One right and one down press, with enough frames for both moves, take the player
            // diagonally to (1, 1).
            game.Press("d", "s");
            game.WaitFrames(24);
            Assert.Equal(Vector2.One, game.Run(() => player.positionOnGrid));

            (int column, int row) = game.Cells(level, true)[0];
            game.WalkTo(level, column, row);
            game.Press("space");
            // A right number is removed from its cell and adds one point.
            Assert.Equal("", game.Run(() => grid.GridValues[column, row].Text));
            Assert.Equal("Score: 1", game.Run(() => Texts(hud)[1]));

            (column, row) = game.Cells(level, false)[0];
            string number = game.Run(() => grid.GridValues[column, row].Text);
            game.WalkTo(level, column, row);
            game.Press("space");
            Screen notice = game.TopOnGame();
            Assert.IsType<LoseLifeInfoScreen>(notice);
            // The notice names the wrong number and the target, and one life sprite is removed
            // from the HUD.
            Assert.Equal(number + " is not a multiple of " + target, GameFixture.Field<string>(notice, "messageForPause"));
            Assert.Equal(2, game.Run(() => hud.components.OfType<HUDAnimatedSprite>().Count()));

            // The notice stays on top after 30 frames with no input and closes only on a key
            // press.
            game.WaitFrames(30);
            Assert.Same(notice, game.TopOnGame());
            game.Press("space");
            Assert.True(game.WaitFor(() => game.Top == hud, 1));
        }

        [Fact]
        public void J08_AnEnemyEntersOnTimeAndCostsALifeAndThePlayerComesBackWhenClear()
        {
            // Difficulty 4 is used so an enemy arrives within the 600-frame window below.
            LevelScreen level = game.StartLevel(0, 4);
            Player player = GameFixture.PlayerOf(level);
            EnemySpawner spawner = level.enemySpawner;

            (int start, float timer) = game.Run(() => (game.Frames, GameFixture.Field<float>(spawner, "transitionPosition")));
            // The enemy is due timer x 360 frames on: after the last frame that saw none, by the
            // first that sees it (a step may come several frames after the one before it).
            int before = start, after = start, count = 0;
            // Polls until the spawner lists an enemy, giving up after 600 frames, which is ten
            // seconds at the 60 frames per second WaitFor assumes.
            while (count == 0 && after - start < 600)
            {
                before = after;
                (after, count) = game.Run(() => (game.Frames, spawner.EnemyList.listOfComponents.Count));
            }
            Assert.InRange(timer * 360, before - start - 0.5, after - start + 0.5);

            bool hit = false;
            // Chases the first enemy inside the 7 by 7 grid (columns and rows 0 to 6) one cell per
            // press until the player is flagged for respawn, for at most 300 rounds.
            for (int step = 0; step < 300 && !hit; step++)
            {
                Vector2? enemy = game.Run(() => spawner.EnemyList.listOfComponents.Cast<Enemy>()
                    .Select(one => (Vector2?)one.positionOnGrid)
                    .FirstOrDefault(at => at.Value.X >= 0 && at.Value.X <= 6 && at.Value.Y >= 0 && at.Value.Y <= 6));
                Vector2 from = game.Run(() => player.positionOnGrid);
                // No key is pressed while no enemy is on the grid or when the player already
                // shares its cell; the loop then only waits.
                if (enemy.HasValue && from != enemy.Value)
                {
                    game.Press(from.X < enemy.Value.X ? "d" : from.X > enemy.Value.X ? "a" : from.Y < enemy.Value.Y ? "s" : "w");
                    game.WaitFrames(10);
                }
                game.WaitFrames(2);
                hit = game.Run(() => player.needsRespawn);
            }
            Assert.True(hit);
            // Checked as at most 2 rather than exactly 2, since more than one hit may land before
            // needsRespawn is read.
            Assert.True(game.Run(() => player.PlayerLives) <= 2);
            // Up to 30 game seconds are allowed for the enemy to clear the player's cell.
            Assert.True(game.WaitFor(() => !player.needsRespawn, 30));
        }

        /// <summary>
        /// Clears all right numbers but the nearest, and munches that one with the keys.
        /// </summary>
        void ClearLevel(LevelScreen level)
        {
            (int, int)[] right = game.Cells(level, true);
            // The other right cells are removed directly on the game thread so that only one munch
            // by key is needed; that munch goes through normal input, which is what ends the
            // level.
            Grid grid = GameFixture.GridOf(level);
            game.Run(() =>
            {
                foreach ((int column, int row) in right.Skip(1))
                    grid.removeCellData(column, row);
                return 0;
            });
            game.WalkTo(level, right[0].Item1, right[0].Item2);
            game.Press("space");
        }

        [Fact]
        public void J09_ClearingALevelStartsTheNextWithScoreAndLivesUntilTheFifthEnds()
        {
            LevelScreen level = game.StartLevel();
            // Cumulative scores after each of the first four clears, so the score rises by 1, 4, 9
            // and 16.
            int[] scores = { 1, 5, 14, 30 };
            for (int levelNum = 0; levelNum < 4; levelNum++)
            {
                ClearLevel(level);
                game.WaitFrames(2);
                // Screen names carry the level number: the cleared level is game N and the new HUD
                // is gameHUD N+1.
                Assert.Equal(new[] { "backgroundScreen", "game " + levelNum, "gameHUD " + (levelNum + 1) },
                    game.Run(() => Engine.ScreenCollection.Select(screen => screen.name).ToArray()));
                LevelScreen next = game.Run(() => (LevelScreen)Engine.ScreenCollection[1]);
                Assert.NotSame(level, next);
                level = next;
                Assert.Equal(levelNum + 1, level.levelNum);
                Assert.Equal("Score: " + scores[levelNum], game.Run(() => Texts(game.Top)[1]));
                // Lives are back at three on each new level, and the grid is full again with 49
                // numbers.
                Assert.Equal(3, game.Run(() => GameFixture.PlayerOf(level).PlayerLives));
                Assert.Equal(49, game.Run(() => level.components.OfType<GameText>().Count(text => text.Text != "")));
            }

            // Clearing the fifth level (levelNum 4) ends the run on the Game Over screen instead
            // of starting another level.
            ClearLevel(level);
            game.WaitFrames(3);
            Assert.Equal(new[] { "backgroundScreen", "Game Over" }, game.Run(() => Engine.ScreenCollection.Select(screen => screen.name).ToArray()));
            game.Press("Return");
            game.WaitFrames(2);
            Assert.IsType<TitleScreen>(game.TopOnGame());
        }

        [Fact]
        public void J10_LosingTheLastLifeWithAHighScoreAsksForANameAndSavesIt()
        {
            // A table of scores 18, 16 down to 0 is written before play, so a final score of 1
            // beats only the last entry.
            HighScoreData low = new HighScoreData();
            for (int i = 0; i < 10; i++)
            {
                low.PlayerName[i] = "P" + i;
                low.Score[i] = 18 - 2 * i;
                low.GameMode[i] = "Primes";
            }
            // The folder may not exist yet, since J06 only deletes the file and a run may start
            // with this test.
            Directory.CreateDirectory(Path.GetDirectoryName(game.HighScoresPath));
            using (FileStream stream = File.Create(game.HighScoresPath))
                new XmlSerializer(typeof(HighScoreData)).Serialize(stream, low);

            LevelScreen level = game.StartLevel();
            (int column, int row) = game.Cells(level, true)[0];
            game.WalkTo(level, column, row);
            game.Press("space");
            (column, row) = game.Cells(level, false)[0];
            game.WalkTo(level, column, row);
            for (int life = 0; life < 4; life++)
            {
                game.Press("space");
                Assert.IsType<LoseLifeInfoScreen>(game.TopOnGame());
                game.Press("space");
                game.WaitFrames(25);
            }

            Assert.True(game.WaitFor(() => game.Top.name == "Game Over" && Guide.IsVisible, 2));
            // The name prompt appears in the window title while Guide is visible, and xdotool
            // types the name into that prompt.
            Assert.Equal("Enter your name: ", game.Run(() => game.Game.Window.Title));
            GameFixture.Xdotool("type --delay 50 ZED");
            game.Press("Return");
            Assert.True(game.WaitFor(() => !Guide.IsVisible, 1));
            game.WaitFrames(2);

            HighScoreData saved = game.ReadHighScores();
            // ZED replaces P9's score of 0 at the bottom, and P0 to P8 keep their places.
            Assert.Equal(new[] { "P0", "P1", "P2", "P3", "P4", "P5", "P6", "P7", "P8", "ZED" }, saved.PlayerName);
            Assert.Equal(1, saved.Score[9]);
            Screen over = game.TopOnGame();
            Assert.Equal("Game Over", over.name);
            // The new entry is the last row shown, with Multiples mode at difficulty 1 for the
            // default setup.
            Assert.Equal("ZED / Score: 1 / Level:1 / Mode: Multiples / Difficulty: 1", game.Run(() => Texts(over).Last()));

            game.Press("Return");
            game.WaitFrames(2);
            Assert.IsType<TitleScreen>(game.TopOnGame());
        }

        [Fact]
        public void J11_PauseFreezesTheLevelAndMusicUntilPressedAgain()
        {
            LevelScreen level = game.StartLevel();
            Player player = GameFixture.PlayerOf(level);

            game.Press("p");
            Assert.Equal("pauseScreen", game.TopOnGame().name);
            // Pausing must also pause the music, not stop it.
            Assert.Equal(MediaState.Paused, game.Run(() => MediaPlayer.State));
            float spawnTimer = game.Run(() => GameFixture.Field<float>(level.enemySpawner, "transitionPosition"));
            game.Press("d");
            game.WaitFrames(12);
            Assert.Equal(Vector2.Zero, game.Run(() => player.positionOnGrid));
            // While paused, a move key must not move the player and the spawner's timer must not
            // advance.
            Assert.Equal(spawnTimer, game.Run(() => GameFixture.Field<float>(level.enemySpawner, "transitionPosition")));

            game.Press("p");
            game.WaitFrames(2);
            // The second p removes the pause screen and resumes the music, after which the same
            // right press moves the player to (1, 0).
            Assert.False(game.Run(() => Engine.ScreenCollection.Contains("pauseScreen")));
            Assert.Equal(MediaState.Playing, game.Run(() => MediaPlayer.State));
            game.Press("d");
            game.WaitFrames(12);
            Assert.Equal(Vector2.UnitX, game.Run(() => player.positionOnGrid));
        }

        /// <summary>
        /// Quitting ends the process, so the game runs in a display and process of its own here.
        /// </summary>
        [Theory]
        [InlineData("Escape")]
        [InlineData("Return s s s s s Return")]
        public void J12_EscapeOrExitGameClosesTheGame(string keys)
        {
            string log = Path.Combine(game.DataHome, "quit.log");
            // The shell starts the game in the background, waits 8 seconds for it to load, centres
            // the pointer, presses each key for 0.2 s with 0.3 s gaps and then waits for the game
            // to exit. Output goes to the log for the failure message.
            string script = "cd '" + AppContext.BaseDirectory + "' && (dotnet TestOverheadGame.dll >'" + log + "' 2>&1 & pid=$!; sleep 8; xdotool mousemove 960 540; "
                + "for key in " + keys + "; do xdotool keydown $key; sleep 0.2; xdotool keyup $key; sleep 0.3; done; wait $pid)";
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run");
            // xvfb-run -a picks a free display number, so this copy does not share the fixture's
            // display; the screen size matches the expected 1920 by 1080 back buffer.
            foreach (string argument in new[] { "-a", "-s", "-screen 0 1920x1080x24", "sh", "-c", script })
                start.ArgumentList.Add(argument);
            // Pointing XDG_DATA_HOME at the fixture's folder makes this copy read and write the
            // same data directory as the shared game.
            start.Environment["XDG_DATA_HOME"] = game.DataHome;
            using (Process quit = Process.Start(start))
            {
                bool ended = quit.WaitForExit(60000);
                // A hung copy is killed together with its child processes so it does not outlive
                // the test.
                if (!ended)
                    quit.Kill(true);
                Assert.True(ended);
                // Exit code 0 shows the quit path ended the process normally, and the log is
                // included to explain any other code.
                Assert.True(quit.ExitCode == 0, "exit code " + quit.ExitCode + ": " + File.ReadAllText(log));
            }
        }

        [Fact]
        public void J13_GamepadBLeavesALevelForTheTitleAndANewGameStartsAfresh()
        {
            // Difficulty 4 ensures an enemy appears within the 10 seconds allowed below.
            LevelScreen level = game.StartLevel(0, 4);
            // The enemy list is kept so the test can check that leaving the level nulls it, not
            // just that the spawner is dropped.
            MyComponentCollection enemies = game.Run(() => level.enemySpawner.EnemyList);
            Assert.True(game.WaitFor(() => enemies.listOfComponents.Count > 0, 10));

            game.BackToTitle();
            Assert.Equal(new[] { "backgroundScreen", "gameSetupScreen", "titleSetupScreen" },
                game.Run(() => Engine.ScreenCollection.Select(screen => screen.name).ToArray()));
            Assert.Null(TOGGlobalGameState.enemySpawner);
            Assert.Null(enemies.listOfComponents);

            // The first Return opens setup and the second activates Start Game, which the cursor
            // starts on, beginning a new run at level 0 with no score.
            game.Press("Return", "Return");
            Assert.True(game.WaitFor(() => game.Top is TestOverheadGameHUD, 1));
            Assert.Equal(0, game.Run(() => ((LevelScreen)Engine.ScreenCollection[1]).levelNum));
            Assert.Equal("Score: 0", game.Run(() => Texts(game.Top)[1]));
        }

        [Theory]
        [InlineData(GameModes.Factors, 0, "Factors of ")]
        [InlineData(GameModes.Primes, 0, "Primes")]
        [InlineData(GameModes.Equality, 2, "Equals ")]
        [InlineData(GameModes.Inequality, 1, "Not Equal to ")]
        public void J15_PaidModesBuildTheirGridAndJudgeItsCells(GameModes mode, int difficulty, string title)
        {
            try
            {
                // Trial mode off unlocks the paid modes J04 shows as blocked; it is restored in
                // finally because the shared game would otherwise stay unlocked.
                Guide.IsTrialMode = false;
                LevelScreen level = game.StartLevel((int)mode, difficulty);
                Grid grid = GameFixture.GridOf(level);
                Assert.Equal(mode, game.Run(() => grid.getGameMode()));
                Assert.StartsWith(title, game.Run(() => Texts(game.Top)[0]));

                string[] cells = game.Run(() => Enumerable.Range(0, 49).Select(index => grid.GridValues[index % 7, index / 7].Text).ToArray());
                bool[] judged = game.Run(() => Enumerable.Range(0, 49).Select(index => grid.doMathAtCell(index % 7, index / 7)).ToArray());
                int target = game.Run(() => grid.LevelRule.NumberToMatch);
                Assert.Contains(true, judged);
                // Equality and Inequality cells hold three lines from difficulty 2 up and one line
                // below it, so the difficulty 1 case for Inequality checks single-line cells.
                if (mode >= GameModes.Equality)
                    Assert.All(cells, cell => Assert.Equal(difficulty >= 2 ? 3 : 1, cell.Split('\n').Length));
                // Each cell's judging must agree with RuleTests.Expected for the same mode,
                // target, difficulty and text.
                for (int i = 0; i < 49; i++)
                    Assert.Equal(RuleTests.Expected(mode, target, difficulty, cells[i]), judged[i]);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}
