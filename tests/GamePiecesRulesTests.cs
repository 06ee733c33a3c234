/*
 * Checks GamePieces board rules one by one: what a landing piece does to a cell, water flow,
 * terraforming over time, volcano eruptions, earthquakes, tilt and the game-end limits. Board()
 * runs Game1 through GameRunner up to a started single-player game and takes its board, so each
 * call yields a new board; Cell and Drop then set cells up and land pieces directly. Rule methods
 * get a GameTime of one second, so loop counts read as seconds.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using GamePieceType = Hexement.TerrainHexagon.GamePieceType;

namespace Hexement.Tests
{
    public class GamePiecesRulesTests
    {
        /// <summary>
        /// The XNA 3 constructor takes total and elapsed real time, then total and elapsed game
        /// time; both elapsed times are one second.
        /// </summary>
        static readonly GameTime Second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.Zero, TimeSpan.FromSeconds(1));

        /// <summary>The board of a single-player game that Game1 has just started, at level 1.</summary>
        static GamePieces Board()
        {
            GamePieces board = null;
            GameRunner.Run((game, frame) => { if (game.boards.Length > 0) board = game.boards[0]; }, "Start", "_70", "A");
            return board;
        }

        static TerrainHexagon Cell(GamePieces board, int x, int y, GamePieceType type, float height, float water)
        {
            TerrainHexagon cell = board.Pieces[x, y];
            cell.Type = type;
            cell.Height = height;
            cell.WaterHeight = water;
            cell.Initialize();
            return cell;
        }

        /// <summary>Drops a single hexagon of the type onto (x, y).</summary>
        static void Drop(GamePieces board, GamePieceType type, int x, int y)
        {
            board.fallingPiece = new FallingComponent();
            // Half a unit above the cell's top, so a cell of height 2 gives 2.5; the theory
            // asserts that one FallPieces(1) call leaves no falling piece, so the drop lands
            // within that call.
            board.fallingPiece.FallingPieceDistance = board.Pieces[x, y].Height + 0.5f;
            board.fallingPiece.FallingHexagons = new[] { new TerrainHexagon { x = x, y = y, Type = type } };
            board.FallPieces(1);
        }

        /// <summary>
        /// Columns: cell type, height and water, then the piece type, then the cell's expected
        /// type, height and water. For example Fire on Land of height 2 leaves Rock of height 1,
        /// while Fire on Rock holding 2 water only brings the water down to 1.
        /// </summary>
        [Theory]
        [InlineData(GamePieceType.Rock, 1, 0, GamePieceType.Land, GamePieceType.Land, 2, 0)]
        [InlineData(GamePieceType.Rock, 1, 0, GamePieceType.Water, GamePieceType.Rock, 1, 1)]
        [InlineData(GamePieceType.Rock, 1, 0, GamePieceType.Fire, GamePieceType.Volcano, 2, 0)]
        [InlineData(GamePieceType.Rock, 1, 2, GamePieceType.Fire, GamePieceType.Rock, 1, 1)]
        [InlineData(GamePieceType.Land, 2, 0, GamePieceType.Land, GamePieceType.Land, 3, 0)]
        [InlineData(GamePieceType.Land, 2, 0, GamePieceType.Water, GamePieceType.Land, 2, 1)]
        [InlineData(GamePieceType.Land, 2, 0, GamePieceType.Fire, GamePieceType.Rock, 1, 0)]
        [InlineData(GamePieceType.Land, 2, 1, GamePieceType.Fire, GamePieceType.Land, 2, 0)]
        [InlineData(GamePieceType.Grass, 2, 0, GamePieceType.Fire, GamePieceType.Rock, 1, 0)]
        [InlineData(GamePieceType.Fire, 1, 0, GamePieceType.Water, GamePieceType.Land, 1, 0)]
        [InlineData(GamePieceType.Fire, 1, 0, GamePieceType.Fire, GamePieceType.Volcano, 2, 0)]
        [InlineData(GamePieceType.TreesBase, 2, 0, GamePieceType.Land, GamePieceType.Land, 3, 0)]
        [InlineData(GamePieceType.TreesBase, 2, 0, GamePieceType.Fire, GamePieceType.Fire, 2, 0)]
        [InlineData(GamePieceType.Volcano, 2, 0, GamePieceType.Land, GamePieceType.Volcano, 3, 0)]
        [InlineData(GamePieceType.Volcano, 2, 0, GamePieceType.Water, GamePieceType.Volcano, 2, 1)]
        public void PieceLandingOnACellChangesItByTheirTypes(GamePieceType cellType, float height, float water, GamePieceType pieceType,
            GamePieceType expectedType, float expectedHeight, float expectedWater)
        {
            GamePieces board = Board();
            TerrainHexagon cell = Cell(board, 10, 10, cellType, height, water);
            Drop(board, pieceType, 10, 10);

            Assert.Equal(expectedType, cell.Type);
            Assert.Equal(expectedHeight, cell.Height);
            Assert.Equal(expectedWater, cell.WaterHeight);
            Assert.False(board.FallingPieceExists);
        }

        [Fact]
        public void ThirdWaterOnAVolcanoQuenchesIt()
        {
            GamePieces board = Board();
            TerrainHexagon volcano = Cell(board, 10, 10, GamePieceType.Volcano, 2, 0);
            // By the landing table one Water on a volcano only adds water; the third drop turns it
            // to Rock and sets QuenchedVolcano.
            for (int i = 0; i < 3; i++)
                Drop(board, GamePieceType.Water, 10, 10);
            Assert.Equal(GamePieceType.Rock, volcano.Type);
            Assert.True(board.QuenchedVolcano);
        }

        [Fact]
        public void WaterInABasinIsHeldAndWaterAtTheEdgeIsLost()
        {
            GamePieces board = Board();
            // All six neighbours rise to height 3, above the basin's height 1 and water 1, so none
            // of its water can flow out.
            for (int k = 0; k < 6; k++)
                board.SurroundingHexagons[10, 10, k].Height = 3;
            TerrainHexagon basin = Cell(board, 10, 10, GamePieceType.Rock, 1, 1);
            board.WaterFlow(Second);
            Assert.Equal(1, basin.WaterHeight);
            Assert.Equal(0.5f, board.HeldWater);
            Assert.Equal(0, board.LostWater);

            // The leftmost cell of the middle row has an inactive neighbour: water flows off the board.
            TerrainHexagon edge = Cell(board, 5, 10, GamePieceType.Rock, 1, 1);
            board.WaterFlow(Second);
            // The edge cell drains off the board, so LostWater rises above zero and the cell keeps
            // less than its 1 unit.
            Assert.True(board.LostWater > 0);
            Assert.True(edge.WaterHeight < 1);
        }

        [Fact]
        public void TerraformGrowsGrassThenTreesBesideWaterAndCoolsFireToRock()
        {
            GamePieces board = Board();
            TerrainHexagon land = Cell(board, 10, 10, GamePieceType.Land, 2, 0);
            // Neighbour 0 of (10, 10) holds water, which the test name needs for grass and trees;
            // the fire at (7, 8) is three columns away, so it is not beside the land.
            board.SurroundingHexagons[10, 10, 0].WaterHeight = 1;
            TerrainHexagon fire = Cell(board, 7, 8, GamePieceType.Fire, 2, 0);

            // The counts add up in seconds: Grass by 4, TreesBase by 12, and the fire cooled from
            // height 2 to Rock of height 1 by 21.
            for (int i = 0; i < 4; i++)
                board.Terraform(Second);
            Assert.Equal(GamePieceType.Grass, land.Type);
            for (int i = 0; i < 8; i++)
                board.Terraform(Second);
            Assert.Equal(GamePieceType.TreesBase, land.Type);
            for (int i = 0; i < 9; i++)
                board.Terraform(Second);
            Assert.Equal(GamePieceType.Rock, fire.Type);
            Assert.Equal(1, fire.Height);

            // A transition started without a type to start from starts from the cell's own type.
            land.StartTransform(TerrainHexagon.GamePieceTransition.ToLand, 1000);
            land.UpdateTransform(Second, null, board);
            Assert.Equal(GamePieceType.Land, land.Type);
        }

        [Fact]
        public void FireSpreadsToWateredTreesBesideIt()
        {
            GamePieces board = Board();
            TerrainHexagon trees = Cell(board, 10, 10, GamePieceType.TreesBase, 2, 0);
            // Water beside the trees, as the test name needs, with the fire at (11, 10) beside
            // them; it spreads within 7 seconds.
            board.SurroundingHexagons[10, 10, 0].WaterHeight = 1;
            TerrainHexagon fire = Cell(board, 11, 10, GamePieceType.Fire, 2, 0);
            for (int i = 0; i < 7; i++)
                board.Terraform(Second);
            Assert.Equal(GamePieceType.Fire, trees.Type);

            // The fire that spread it cools to rock first; the burning trees still cool on time.
            for (int i = 0; i < 20; i++)
                board.Terraform(Second);
            Assert.Equal(GamePieceType.Rock, fire.Type);
            Assert.Equal(GamePieceType.Rock, trees.Type);
        }

        [Fact]
        public void VolcanoEruptionEndsInAFireRingThatLandsAroundIt()
        {
            GamePieces board = Board();
            Cell(board, 10, 10, GamePieceType.Volcano, 2, 0);
            // One Terraform pass runs first; the earthquake test shows such a pass is what enters
            // a changed cell into HeightList.
            board.Terraform(Second);
            // A timer of 0 makes the next UpdateVolcanos act at once.
            board.VolcanoTimer = 0;
            board.UpdateVolcanos(Second);
            // Three more one-second updates carry the eruption through to a falling ring of Fire
            // centred on the volcano.
            for (int i = 0; i < 3; i++)
                board.UpdateVolcanos(Second);

            FallingComponent ring = board.fallingPiece;
            Assert.Equal(GamePieceType.Fire, ring.FallingPieceType);
            Assert.Equal(FallingComponent.ComponentShape.Ring, ring.FallingPieceShape);
            Assert.Equal(new[] { 10, 10 }, new[] { ring.FallingPieceBaseX, ring.FallingPieceBaseY });

            // Fire landing on the six ring cells turns each into a Volcano, as the landing
            // theory's Rock row does.
            board.FallPieces(1);
            for (int k = 0; k < 6; k++)
                Assert.Equal(GamePieceType.Volcano, board.SurroundingHexagons[10, 10, k].Type);
        }

        [Fact]
        public void EarthquakeLevelsTheCellThatStandsAboveItsNeighbours()
        {
            GamePieces board = Board();
            TerrainHexagon peak = Cell(board, 10, 10, GamePieceType.Land, 5, 0);
            board.Terraform(Second);
            // After one Terraform pass the raised cell is listed in HeightList, which the
            // earthquake then acts on.
            Assert.Contains(peak, board.HeightList);

            board.VolcanoTimer = 0;
            board.UpdateVolcanos(Second);
            // The forced update brings the earthquake, which levels the peak from 5 to 2.
            Assert.Equal(2, peak.Height);
        }

        [Fact]
        public void TiltWarnsPastHalfTheLimitAndShakesPastThreeQuarters()
        {
            GamePieces board = Board();
            // One cell at (20, 10) raised to 7 tilts the board by 120: past half the limit, so
            // TiltAnnoy is set, while the warning frame stays 0.
            board.Pieces[20, 10].Height = 7;
            board.UpdateTilt();
            Assert.Equal(120, board.TiltMagnitude, 3);
            Assert.True(board.TiltAnnoy);
            Assert.Equal(0, board.TiltWarningFrame);

            // A fresh board, so the height 7 edit does not carry over; height 9 passes three
            // quarters of the limit and sets the warning frame to 50.
            board = Board();
            board.Pieces[20, 10].Height = 9;
            board.UpdateTilt();
            Assert.True(board.TiltAnnoy);
            Assert.Equal(50, board.TiltWarningFrame);
        }

        [Theory]
        [InlineData(Game1.GameOverType.Volcanos)]
        [InlineData(Game1.GameOverType.Tilt)]
        [InlineData(Game1.GameOverType.Height)]
        [InlineData(Game1.GameOverType.Overflow)]
        public void GameEndsPastEachLimitWithItsReason(Game1.GameOverType reason)
        {
            GamePieces board = Board();
            // A newly started game is inside every limit.
            Assert.False(board.TestGameEnd());

            // Each case pushes exactly one value just past its limit; the height case sets
            // MaxHeight to 31.
            if (reason == Game1.GameOverType.Volcanos) board.Volcanocount = board.VolcanoMax + 1;
            if (reason == Game1.GameOverType.Tilt) board.TiltMagnitude = board.Max_Tilt_Magnitude + 1;
            if (reason == Game1.GameOverType.Height) board.MaxHeight = 31;
            if (reason == Game1.GameOverType.Overflow) board.LostWater = board.CurrentLevel.level_wo_max + 1;
            Assert.True(board.TestGameEnd());
            // go_type records which limit ended the game.
            Assert.Equal(reason, board.go_type);
        }
    }
}
