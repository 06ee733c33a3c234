/*
 * Covers the title screen, the main menu and the choice of first pad, then the text content
 * readers. For the readers, a ContentManager is rooted in a temporary folder holding a single text
 * asset. The menu tests run the game through GameRunner. The reader tests load GameSettings and
 * ParticleSystem from lines that start with the reader's type name.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace Hexement.Tests
{
    public class StartTests
    {
        [Fact]
        public void TitleThenMainMenuWhereTheSelectionMovesAndExitEndsTheRun()
        {
            // Down goes to Multiplayer, and Up returns to Single Player. The second Up reaches
            // Exit.
            string output = GameRunner.Run("Start", "_70", "Down", "Up", "Up", "A", "_30");

            Assert.StartsWith("cue 00_05_dark_ambiant\nframe 0\n  text \"Press Start to begin!\"", output);
            Assert.Contains("frame 1\n  text \"Single Player\" at (536, 282) {R:255 G:255 B:0 A:255}", output);
            Assert.Contains("text \"Multiplayer\" at (552, 314) {R:255 G:255 B:0 A:255}", output);
            Assert.Contains("cue Menu_Shuffle", output);
            // Up from the first entry wraps to Exit, the last entry; A on it ends the run at once.
            Assert.Contains("text \"Exit\" at (608, 506) {R:255 G:255 B:0 A:255}", output);
            // The run stops right after Exit is chosen, so the output ends on its cue and frame 80
            // never prints, even with 30 lines left.
            Assert.EndsWith("cue Menu_Select\n", output);
            Assert.DoesNotContain("frame 80", output);
        }

        [Fact]
        public void SecondPadPressingStartBecomesTheFirstPlayer()
        {
            // Only pad two presses Start, so pad two is recorded as the first player and pad one
            // becomes the second.
            string output = GameRunner.Run("2:Start", "Down");
            Assert.Equal(PlayerIndex.Two, Game1.FirstPlayer);
            Assert.Equal(PlayerIndex.One, Game1.SecondPlayer);
            Assert.Contains("text \"Single Player\"", output);
        }

        /// <summary>
        /// Writes the text to the asset name plus .txt in a new folder. A ContentManager rooted
        /// there then loads that asset by its bare name.
        /// </summary>
        static ContentManager TempContent(string assetName, string text)
        {
            string root = Path.Combine(Path.GetTempPath(), "hexement-content-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, assetName + ".txt"), text);
            return new ContentManager(new GameServiceContainer()) { RootDirectory = root };
        }

        [Fact]
        public void GameSettingsReaderReadsTheDropSpeedAfterTheVolcanoSpread()
        {
            // Sixteen values follow the header, read in field order, so 6.5 comes out as the drop
            // speed right after a volcano spread of 2.
            ContentManager content = TempContent("Levels", "Hexement.GameSettingsReader 1\n"
                + "7 13 900 40 35 25 30000 2 6.5 45 3 04_kickin 2 1 2.5 40.5");
            GameSettings.LevelDefinition level = content.Load<GameSettings>("Levels").LevelSettings[0];

            Assert.Equal(new object[] { 7, 13, 900, 40, 35, 25, 30000, 2, 6.5f, 45, 3, "04_kickin", 2, 1, 2.5f, 40.5f },
                new object[] { level.level_num, level.level_field_size, level.level_score, level.level_land_probability,
                    level.level_water_probability, level.level_volcano_probability, level.level_volcano_timer,
                    level.level_volcano_spread, level.level_drop_speed, level.level_volcano_probabilities,
                    level.level_volcano_fireballs, level.level_music, level.level_eq_number, level.level_eq_size,
                    level.level_eq_height, level.level_wo_max });
        }

        [Fact]
        public void ParticleSystemReaderReadsItsRingEmitter()
        {
            // The first line gives Loop true and, last, the position 1 2 3. The second names the
            // ring emitter with radius 7.5 and constant true. Reading on, 0 -9 0 after 0.25
            // becomes gravity, 5 6 7 8 the final colour, 19 the maximum speed and 3 the maximum
            // mass. The last two words are the blend and the texture.
            ContentManager content = TempContent("Sparks", "Hexement.ParticleSystemReader true 12 30 1 2 3\n"
                + "Hexement.RingEmitterReader 7.5 true\n0.25 0 -9 0 0.5 1.5 10 20 1 2 3 4 5 6 7 8 9 19 2 4 1 3 Additive Sparkle");
            ParticleSystem system = content.Load<ParticleSystem>("Sparks");

            RingEmitter emitter = Assert.IsType<RingEmitter>(system.Emitter);
            Assert.Equal(7.5f, emitter.Radius);
            Assert.True(emitter.IsConstant);
            Assert.True(system.Loop);
            Assert.Equal(new Vector3(1, 2, 3), system.Position);
            Assert.Equal(new Vector3(0, -9, 0), system.Gravity);
            Assert.Equal(new byte[] { 5, 6, 7, 8 }, new[] { system.ParticleFinalColor.R, system.ParticleFinalColor.G, system.ParticleFinalColor.B, system.ParticleFinalColor.A });
            Assert.Equal(19f, system.ParticleMaximumSpeed);
            Assert.Equal(3f, system.ParticleMaximumMass);
            Assert.Equal("Additive", system.SBlend);
            Assert.Equal("Sparkle", system.TextureName);
        }
    }
}
