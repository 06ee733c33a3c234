#region File Description
//-----------------------------------------------------------------------------
// Program.cs
//-----------------------------------------------------------------------------
#endregion


namespace Hexement
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game once Run returns releases the graphics device and content it
            // holds.
            using (Game1 game = new Game1())
            {
                // Run blocks until the game exits, so disposal happens only after the loop ends.
                game.Run();
            }
        }
    }
}
