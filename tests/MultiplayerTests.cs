/*
 * Plays Multiplayer with both pads from scripted input, seeding Game1.Rand so the pieces repeat
 * from run to run. Per-frame callbacks read the two boards and the cross-board shot targets, and
 * write a board's score or lost water to force level-ups and game over.
 */
using System;
using System.Linq;
using Xunit;
using GamePieceType = Hexement.TerrainHexagon.GamePieceType;

namespace Hexement.Tests
{
    public class MultiplayerTests
    {
        /// <summary>From the title into Multiplayer.</summary>
        static readonly string[] ToGame = { "Start", "_70", "Down", "A" };

        /// <summary>
        /// Frame arithmetic shows why these frames are used. ToGame with its empty lines takes 76
        /// lines and _23 brings the count to 99. The line "Left 2:Right" is therefore read on frame
        /// 100, after the callback captures before, and frame 101 sees its effect. The check on
        /// every frame confirms that any chosen target on board 1 is active. After 2:Start the run
        /// ends showing Restart.
        /// </summary>
        [Fact]
        public void EachPadMovesItsOwnBoardAndALevelUpBurnsACellOfTheOther()
        {
            Game1.Rand = new Random(4);
            int[] before = new int[2], after = new int[2];
            TerrainHexagon target = null;
            bool onlyActiveTargets = true;
            string output = GameRunner.Run((game, frame) =>
            {
                if (frame == 100) before = game.boards.Select(b => b.fallingPiece.FallingPieceBaseX).ToArray();
                if (frame == 101) after = game.boards.Select(b => b.fallingPiece.FallingPieceBaseX).ToArray();
                if (frame == 110) game.boards[0].Score = game.boards[0].CurrentLevel.level_score;
                // Read two frames after the level-up is forced on board 0, which selects a cell on
                // the other board.
                if (frame == 112) target = game.shotTargets[1];
                if (game.shotTargets != null && game.shotTargets[1] != null)
                    onlyActiveTargets &= game.shotTargets[1].Active;
            }, ToGame.Concat(new[] { "_23", "Left+2:Right", "_150", "2:Start", "_2" }).ToArray());

            Assert.Equal(new[] { before[0] - 1, before[1] + 1 }, after);
            Assert.Contains("text \"Score: ", output);
            Assert.Contains("text \"Level: 2\" at (40, 62)", output);
            Assert.Contains("text \"Level: 1\" at (680, 62)", output);
            Assert.NotNull(target);
            Assert.True(onlyActiveTargets);
            Assert.Contains(target.Type, new[] { GamePieceType.Fire, GamePieceType.Volcano, GamePieceType.Land });
            Assert.Contains("cue VolcanoCreation", output);
            Assert.Contains("text \"Restart\"", GameRunner.LastFrame(output));
        }

        [Theory]
        [InlineData(0, "Player 2 wins! Too much water was lost!")]
        [InlineData(1, "Player 1 wins! Too much water was lost!")]
        public void TheBoardThatEndsLoses(int loser, string tagline)
        {
            string output = GameRunner.Run((game, frame) =>
            {
                // ToGame ends at frame 76, so frame 80 falls inside the 10 waiting frames. The
                // tagline must name the other player.
                if (frame == 80) game.boards[loser].LostWater = 1000;
            }, ToGame.Concat(new[] { "_10" }).ToArray());
            Assert.Contains("text \"" + tagline + "\"", GameRunner.LastFrame(output));
        }
    }
}
