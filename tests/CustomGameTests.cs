/*
 * Drives the custom-game menus through GameRunner.Run, which feeds input tokens to the game, calls
 * back with the game and frame, and returns the game's text output; asserts check that output and
 * the boards caught by the callback. Two checks call TerrainSave and a board's shape change
 * directly.
 */
using System.Linq;
using Xunit;
using GamePieceType = Hexement.TerrainHexagon.GamePieceType;

namespace Hexement.Tests
{
    public class CustomGameTests
    {
        [Fact]
        public void BuiltPieceLandsAndTheSavedScenarioLoadsBackWithTheSameCells()
        {
            GameRunner.NewStorage();
            GamePieces built = null, loaded = null;
            // Custom Game, Create Custom Game; X twice makes the piece Fire, Y once a Single; it
            // lands; Start, Save Scenario, Load Scenario, the first scenario.
            string output = GameRunner.Run((game, frame) =>
            {
                // built keeps the first board seen, the one the piece lands on; loaded is
                // overwritten on every call, so it ends as the last board shown.
                if (game.boards.Length > 0 && built == null) built = game.boards[0];
                if (game.boards.Length > 0) loaded = game.boards[0];
            }, "Start", "_70", "Down", "Down", "A", "A", "_5", "X", "X", "Y", "_300", "Start", "Down", "A", "Down", "A", "A", "_3");

            Assert.Contains("text \"Fire Single\"", output);
            Assert.Contains("cue VolcanoCreation", output);
            Assert.Contains("text \"Scenario 1 saved\"", output);
            Assert.Contains("text \"Scenario 1\"", output);
            // Loading must yield a new GamePieces, or the comparison below would match a board
            // against itself.
            Assert.NotSame(built, loaded);
            // Fire on rock of height 1 gives a volcano of height 2, as in the landing theory's
            // Rock row.
            Assert.Equal(GamePieceType.Volcano, loaded.Pieces[10, 10].Type);
            Assert.Equal(2, loaded.Pieces[10, 10].Height);
            // Casting the 2D array walks it row by row, so active cells must match in order as
            // well as in type, height and water.
            Assert.Equal(
                built.Pieces.Cast<TerrainHexagon>().Where(h => h.Active).Select(h => h.Type + " " + h.Height + " " + h.WaterHeight),
                loaded.Pieces.Cast<TerrainHexagon>().Where(h => h.Active).Select(h => h.Type + " " + h.Height + " " + h.WaterHeight));
        }

        [Fact]
        public void LoadScenarioWithNoneSavedSaysSoAndBackLeaves()
        {
            GameRunner.NewStorage();
            string output = GameRunner.Run("Start", "_70", "Down", "Down", "A", "Down", "A", "_2");
            // Only the final frame counts, so text shown earlier in the run cannot pass.
            Assert.Contains("text \"No saved scenarios\"", GameRunner.LastFrame(output));

            output = GameRunner.Run("Start", "_70", "Down", "Down", "A", "Down", "A", "B", "_2");
            Assert.Contains("text \"Create Custom Game\"", GameRunner.LastFrame(output));
        }

        [Fact]
        public void TerrainSaveKeepsOnlyCellsThatDifferFromPlainRock()
        {
            TerrainSave save = new TerrainSave();
            save.AddTerrainHexagon(new TerrainHexagon { Type = GamePieceType.Rock, Height = 1 });
            save.AddTerrainHexagon(new TerrainHexagon { x = 1, Type = GamePieceType.Rock, Height = 2 });
            save.AddTerrainHexagon(new TerrainHexagon { x = 2, Type = GamePieceType.Land, Height = 1 });
            save.AddTerrainHexagon(new TerrainHexagon { x = 3, Type = GamePieceType.Rock, Height = 1, WaterHeight = 0.5f });
            // The x = 0 cell, rock of height 1 without water, is dropped; a differing height, type
            // or water each keeps a cell, in the order added.
            Assert.Equal(new[] { 1, 2, 3 }, save.Terrain.Select(t => t.x));
        }

        [Fact]
        public void ShapeChangeThatDoesNotFitLeavesThePieceAndItsHighlight()
        {
            GamePieces board = null;
            GameRunner.Run((game, frame) => { if (game.boards.Length > 0) board = game.boards[0]; }, "Start", "_70", "A");
            // The leftmost cell of the middle row: a Line there would leave the board.
            board.fallingPiece = new FallingComponent();
            board.fallingPiece.FallingPieceShape = FallingComponent.ComponentShape.Single;
            board.fallingPiece.FallingPieceBaseX = 5;
            board.fallingPiece.FallingPieceBaseY = 10;
            board.fallingPiece.FallingPieceDistance = 20;
            board.TranslatePieces(0, 0, 0);
            Assert.True(board.Pieces[5, 10].Highlight);

            // One step from Single gives Line, as the later assert at x 10 shows; since a Line
            // cannot fit at x 5, the call leaves both the shape and the highlight as they were.
            board.ChangefallingPieceShape(1);
            Assert.Equal(FallingComponent.ComponentShape.Single, board.fallingPiece.FallingPieceShape);
            Assert.True(board.Pieces[5, 10].Highlight);

            board.fallingPiece.FallingPieceBaseX = 10;
            board.TranslatePieces(0, 0, 0);
            board.ChangefallingPieceShape(1);
            Assert.Equal(FallingComponent.ComponentShape.Line, board.fallingPiece.FallingPieceShape);
            Assert.True(board.Pieces[9, 10].Highlight && board.Pieces[11, 10].Highlight);
        }
    }
}
