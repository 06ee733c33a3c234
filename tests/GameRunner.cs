using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hexement.Tests
{
    /// <summary>
    /// Starts the game as Program does, on input lines, in a storage folder of its own, and hands
    /// back what it printed.
    /// </summary>
    static class GameRunner
    {
        public static string StorageHome = Path.Combine(Path.GetTempPath(), "hexement-tests-" + Guid.NewGuid().ToString("N"));

        public static string Run(params string[] lines)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageHome);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
                Console.SetOut(output);
                typeof(Game1).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>Count empty lines: frames in which nothing is held.</summary>
        public static string[] Idle(int count) { return new string[count]; }

        /// <summary>The input from the title to the main menu, past its one-second lock.</summary>
        public static string[] ToMainMenu() { return Concat(new[] { "Start" }, Idle(70)); }

        public static string[] Concat(params string[][] parts)
        {
            System.Collections.Generic.List<string> all = new System.Collections.Generic.List<string>();
            foreach (string[] part in parts)
                all.AddRange(part);
            return all.ToArray();
        }

        /// <summary>The lines of the last frame printed.</summary>
        public static string LastFrame(string output)
        {
            return output.Substring(output.LastIndexOf("frame "));
        }
    }
}
