using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hexement.Tests
{
    /// <summary>
    /// Runs the game as Program does, on input lines, with its storage in a folder of its own, and
    /// hands back what it printed.
    /// </summary>
    static class GameRunner
    {
        static string StorageHome = NewStorage();

        /// <summary>
        /// Points the game's storage at a new folder: no saved scenarios, and the default high
        /// scores on the next start.
        /// </summary>
        public static string NewStorage()
        {
            StorageHome = Path.Combine(Path.GetTempPath(), "hexement-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageHome);
            return Path.Combine(StorageHome, "SavedGames", "Hexement");
        }

        /// <summary>
        /// Feeds the lines one a frame, calling beforeFrame with the game and the frame's number
        /// before each.
        /// </summary>
        class ScriptReader : TextReader
        {
            public Queue<string> Lines;
            public Action<int> BeforeFrame;
            int frame;

            public override string ReadLine()
            {
                if (Lines.Count == 0)
                    return null;
                frame++;
                if (BeforeFrame != null)
                    BeforeFrame(frame);
                return Lines.Dequeue();
            }
        }

        /// <summary>
        /// Input lines from steps: a step is the line of one frame followed by an empty line (a
        /// press), "+" standing for a space; "_N" is N empty lines.
        /// </summary>
        public static string[] Lines(params string[] steps)
        {
            List<string> lines = new List<string>();
            foreach (string step in steps)
            {
                if (step.StartsWith("_"))
                    lines.AddRange(Enumerable.Repeat("", int.Parse(step.Substring(1))));
                else
                    lines.AddRange(new[] { step.Replace('+', ' '), "" });
            }
            return lines.ToArray();
        }

        public static string Run(params string[] steps) { return Run(null, steps); }

        public static string Run(Action<Game1, int> beforeFrame, params string[] steps)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageHome);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                using (Game1 game = new Game1())
                {
                    ScriptReader reader = new ScriptReader { Lines = new Queue<string>(Lines(steps)) };
                    if (beforeFrame != null)
                        reader.BeforeFrame = frame => beforeFrame(game, frame);
                    Console.SetIn(reader);
                    Console.SetOut(output);
                    game.Run();
                }
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>The lines of the last frame printed.</summary>
        public static string LastFrame(string output)
        {
            return output.Substring(output.LastIndexOf("\nframe ") + 1);
        }
    }
}
