/*
 * Plays Single Player from scripted input and checks its printed frames, cues and board state.
 * Per-frame callbacks read the falling piece or write score and lost water to force movement, game
 * over and level-ups.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Hexement.Tests
{
    public class SinglePlayerTests
    {
        /// <summary>From the title into Single Player.</summary>
        static readonly string[] ToGame = { "Start", "_70", "A" };

        /// <summary>
        /// ToGame takes 74 lines and _30 brings the count to 104. The Left line is therefore read
        /// on frame 105, just after before is taken, and frame 106 sees the piece one column left.
        /// </summary>
        [Fact]
        public void PieceFallsMovesWithTheDPadAndLandsAndTheScoreRises()
        {
            Game1.Rand = new Random(7);
            int before = 0, after = 0;
            string output = GameRunner.Run((game, frame) =>
            {
                FallingComponent piece = game.boards.Length > 0 ? game.boards[0].fallingPiece : null;
                if (frame == 105) before = piece.FallingPieceBaseX;
                if (frame == 106) after = piece.FallingPieceBaseX;
            }, ToGame.Concat(new[] { "_30", "Left", "_400" }).ToArray());

            Assert.Equal(before - 1, after);
            Assert.Contains("text \"Level: 1\" at (40, 62)", output);
            Assert.Contains("image Sprites\\NextPieceFrame2 at (40, 100)", output);
            Assert.Contains(new[] { "cue LandDrop", "cue Splash", "cue Sizzle" }, output.Contains);
            // A line such as "  text "Score: 40" ..." splits on spaces into "", "", text, "Score:,
            // 40" and so on, so index 4 with its quote trimmed is the number.
            int[] scores = output.Split('\n').Where(l => l.StartsWith("  text \"Score: ")).Select(l => int.Parse(l.Split(' ')[4].TrimEnd('"'))).ToArray();
            Assert.True(scores.Last() > scores.First());
        }

        [Fact]
        public void StartPausesAndResumeReturnsToTheGame()
        {
            // Start during play pauses. A on the pause menu resumes, and the board's level text
            // then shows again.
            string output = GameRunner.Run(ToGame.Concat(new[] { "_5", "Start", "_3" }).ToArray());
            Assert.Contains("text \"Save Game as Scenario\"", GameRunner.LastFrame(output));

            output = GameRunner.Run(ToGame.Concat(new[] { "_5", "Start", "A", "_3" }).ToArray());
            Assert.Contains("text \"Level: 1\"", GameRunner.LastFrame(output));
        }

        [Fact]
        public void GameOverTellsItsReasonAndARankingScoreGoesIntoTheRankings()
        {
            GameRunner.NewStorage();
            string output = GameRunner.Run((game, frame) =>
            {
                if (frame == 80)
                {
                    // Frame 80 is past the 74 lines of ToGame. Lost water of 1000 ends the game,
                    // and 4500 ranks second below the default 5000 top score.
                    game.boards[0].LostWater = 1000;
                    game.boards[0].Score = 4500;
                }
            }, ToGame.Concat(new[] { "_10", "Start", "_70", "Down", "Down", "Down", "A", "_3" }).ToArray());

            Assert.Contains("cue GameOver", output);
            Assert.Contains("text \"Too much water was lost!\"", output);
            Assert.Contains("text \"2. Windows Gamer 4500 Single 0:00:00\"", GameRunner.LastFrame(output));
        }

        [Fact]
        public void ReachingTheLevelScoreLevelsUpUntilTheLastLevel()
        {
            GamePieces board = null;
            string output = GameRunner.Run((game, frame) =>
            {
                // From frame 75 on, the game has started, and each frame lifts the score to at
                // least the current level's target. The board therefore levels up every time it
                // can until level 6, where it stops and vis_length is 21.
                if (frame > 74)
                {
                    board = game.boards[0];
                    board.Score = Math.Max(board.Score, board.CurrentLevel.level_score);
                }
            }, ToGame.Concat(new[] { "_10" }).ToArray());

            Assert.Contains("cue 02_growing_up", output);
            Assert.Contains("text \"Level: 2\"", output);
            Assert.Equal(6, board.CurrentLevel.level_num);
            Assert.Equal(21, board.vis_length);
            Assert.Contains("text \"Level: 6\"", GameRunner.LastFrame(output));
        }
    }
}
