/*
 * Drives the menus through GameRunner scripts and checks the printed frames, the shared audio
 * player and the high-score storage. From Single Player, three Up presses reach Settings and three
 * Down presses reach Rankings. Four Down presses reach the tutorial. Two reflection helpers read
 * the background cue held in a private field of Game1.AudioPlayer and that cue's music volume
 * variable. LoadHighScores swaps in a fresh storage folder and rebuilds Game1.storage before it
 * constructs a HighScores. These tests share static game state, which is why the assembly turns
 * off parallel test runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Hexement.Tests
{
    public class MenuScreenTests
    {
        /// <summary>
        /// Yellow is the selected colour, so a last frame holding this line means the run ended on
        /// the main menu with Single Player chosen.
        /// </summary>
        const string MainMenuSelected = "text \"Single Player\" at (536, 282) {R:255 G:255 B:0 A:255}";

        /// <summary>
        /// The volume starts at 70% and moves 5% a press. Eight Right presses would reach 110%, so
        /// the value must stop at 100% and 105% must never print. B then leaves to the main menu.
        /// </summary>
        [Fact]
        public void SettingsTurnTheMusicVolumeWithinZeroToHundredAndBackLeaves()
        {
            // Up from the first entry: Exit, Buy, then Settings.
            string output = GameRunner.Run(new[] { "Start", "_70", "Up", "Up", "Up", "A", "Right" }
                .Concat(Enumerable.Repeat("Right", 8)).Concat(new[] { "B", "_5" }).ToArray());
            Assert.Contains("text \"Music: 70%\"", output);
            Assert.Contains("text \"Music: 75%\"", output);
            Assert.Contains("text \"Music: 100%\"", output);
            Assert.DoesNotContain("Music: 105%", output);
            Assert.Equal(100, Game1.AudioPlayer.MusicVolume);
            Assert.Contains(MainMenuSelected, GameRunner.LastFrame(output));

            // Sixteen Left presses of 5% are 80 points, enough to run past the bottom. The value
            // must hold at 0%.
            output = GameRunner.Run(new[] { "Start", "_70", "Up", "Up", "Up", "A" }.Concat(Enumerable.Repeat("Left", 16)).ToArray());
            Assert.Contains("text \"Music: 0%\"", GameRunner.LastFrame(output));
            Assert.Equal(0, Game1.AudioPlayer.MusicVolume);
        }

        /// <summary>
        /// Returns the cue now playing, read from Audio's non-public BackgroundMusic instance
        /// field. A renamed field makes GetField return null and this line throw.
        /// </summary>
        static Cue Music()
        {
            return (Cue)typeof(Audio).GetField("BackgroundMusic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1.AudioPlayer);
        }

        /// <summary>
        /// Indexes the cue's non-public variables dictionary directly, so a cue that never had
        /// VolumeMusic set throws KeyNotFoundException.
        /// </summary>
        static float MusicVolume(Cue cue)
        {
            return ((Dictionary<string, float>)typeof(Cue).GetField("variables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cue))["VolumeMusic"];
        }

        [Fact]
        public void EachNewTrackKeepsTheChosenMusicVolumeAndStopsTheOldOne()
        {
            // Captured on frame 2, while the title music still plays, so it can be checked as
            // stopped once the level track starts.
            Cue title = null;
            // Settings, Left twice to 60%, back to the main menu, then Single Player.
            GameRunner.Run((game, frame) => { if (frame == 2) title = Music(); },
                "Start", "_70", "Up", "Up", "Up", "A", "Left", "Left", "B", "_70", "A", "_3");
            // After the script ends, the field holds the first level's track. The expected volume
            // is the one the title track carried at 60%, compared to three decimal places.
            Cue level = Music();
            Assert.Equal("01_smart_move", level.Name);
            Assert.True(title.IsStopped);
            Assert.Equal(-34.8f, MusicVolume(level), 3);

            // When the track ends, the next one in the cycle plays at the same volume.
            level.Stop(AudioStopOptions.Immediate);
            Game1.AudioPlayer.Update();
            Assert.Equal("01_smart_move", Music().Name);
            Assert.NotSame(level, Music());
            Assert.Equal(-34.8f, MusicVolume(Music()), 3);
        }

        [Fact]
        public void RankingsShowTheSevenDefaultScoresBestFirst()
        {
            // A fresh folder holds no HighScores.xml, so the defaults load.
            GameRunner.NewStorage();
            string output = GameRunner.Run("Start", "_70", "Down", "Down", "Down", "A", "_3");
            string rankings = GameRunner.LastFrame(output);
            Assert.Contains("text \"1. Terra 5000 Single 0:25:00\"", rankings);
            Assert.Contains("text \"7. Pumice 250 Single 0:01:30\"", rankings);
            // Every ranking line has a "N. " prefix, so counting lines that contain ". " counts
            // the entries.
            Assert.Equal(7, rankings.Split('\n').Count(l => l.Contains(". ")));

            // B on the rankings returns to the main menu with the first entry still selected.
            output = GameRunner.Run("Start", "_70", "Down", "Down", "Down", "A", "B", "_3");
            Assert.Contains(MainMenuSelected, GameRunner.LastFrame(output));
        }

        [Fact]
        public void TutorialPagesTurnWithTheShouldersAndWrap()
        {
            // RightShoulder turns to page 2. The first LeftShoulder returns to page 1, and the
            // second wraps to page 6.
            string output = GameRunner.Run("Start", "_70", "Down", "Down", "Down", "Down", "A", "RightShoulder", "LeftShoulder", "LeftShoulder", "B", "_3");
            string[] frames = output.Split("frame ");
            Assert.Contains(frames, f => f.Contains("image Sprites\\Tutorial_01 at (0, 0) size 1280x720"));
            Assert.Contains(frames, f => f.Contains("image Sprites\\Tutorial_02"));
            Assert.Contains(frames, f => f.Contains("image Sprites\\Tutorial_06"));
            Assert.Contains("text \"Tutorial/Controls\" at (504, 410) {R:255 G:255 B:0 A:255}", GameRunner.LastFrame(output));
        }

        [Fact]
        public void BuyOpensTheMarketplaceForThePadThatChoseItAndTheGameStaysInTrial()
        {
            // The "2:" prefix sends each press from pad two. Two Up presses go from Single Player
            // to Exit, which wraps, and then to Buy.
            string output = GameRunner.Run("2:Start", "_70", "2:Up", "2:Up", "2:A", "_3");
            Assert.Contains("marketplace for player Two: nothing bought", output);
            string menu = GameRunner.LastFrame(output);
            Assert.Contains("text \"Feed the turtle (BUY Hexement)\" at (400, 474) {R:255 G:255 B:0 A:255}", menu);
            Assert.Contains("image Sprites\\BuyItMenu", menu);
        }

        /// <summary>
        /// With no points the folder stays empty and the defaults load. Otherwise one Highscore
        /// element is written per value, with name "P" plus the points.
        /// </summary>
        static HighScores LoadHighScores(params int[] points)
        {
            string folder = GameRunner.NewStorage();
            if (points.Length > 0)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "HighScores.xml"), "<ArrayOfHighscore>" + string.Concat(points.Select(p =>
                    "<Highscore><points>" + p + "</points><gamemode>Single</gamemode><name>P" + p + "</name><time>0:01:00</time></Highscore>")) + "</ArrayOfHighscore>");
            }
            Game1.storage = new StorageDeviceManager();
            Game1.storage.PromptForDevice();
            return new HighScores();
        }

        [Fact]
        public void HighScoresLoadSortedAndAScoreThatRanksTakesItsPlaceAndDropsTheLowest()
        {
            // The scores are written out of order, and the assertion checks they come back best
            // first.
            HighScores scores = LoadHighScores(300, 700, 100, 500, 200, 600, 400);
            Assert.Equal(new double[] { 700, 600, 500, 400, 300, 200, 100 }, scores.highscores.Select(h => h.points));

            // 100 only ties the lowest score, so it does not rank. 450 beats 400, so it takes
            // fourth place and pushes 100 off the end of the seven.
            Assert.False(scores.TestHighScore(100));
            Assert.True(scores.TestHighScore(450));
            scores.AddHighScore(450, null, "Single", "0:02:00");
            Assert.Equal(new double[] { 700, 600, 500, 450, 400, 300, 200 }, scores.highscores.Select(h => h.points));
            // A null name is stored as this default.
            Assert.Equal("Windows Gamer", scores.highscores[3].name);

            // A new HighScores reads the same storage and sees 450, which shows the added score
            // was kept.
            Assert.Equal(new double[] { 700, 600, 500, 450, 400, 300, 200 }, new HighScores().highscores.Select(h => h.points));
        }
    }
}
