#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Hexement
{
    /// <summary>
    /// Counts frames to track a basic framerate.
    /// </summary>
    class FPSCounter
    {
        #region Fields
        /// <summary>
        /// Frames counted and seconds of real time accumulated in the current window; fps holds the
        /// count from the last completed window.
        /// </summary>
        protected int fps;
        protected int frameCount;
        protected float totalElapsedTime;
        #endregion

        #region Properties
        /// <summary>
        /// Current framerate in frames per second.
        /// </summary>
        public int Fps { get { return fps; } }
        #endregion

        #region Initialization
        /// <summary>
        /// Reset statistics.
        /// </summary>
        public void Initialize()
        {
            fps = 0;
            frameCount = 0;
            totalElapsedTime = 0.0f;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Update the framerate counter for run time tracking.
        /// </summary>
        /// <param name="gameTime">Current timing information.</param>
        public void Update(GameTime gameTime)
        {
            // Real time rather than game time, so the rate reflects actual wall-clock frames even
            // when fixed-step updates run late.
            totalElapsedTime +=
                (float)gameTime.ElapsedRealTime.TotalSeconds;
            frameCount++;

            // Any overshoot is dropped when the window resets: a window ending at 1.016 s counts
            // as one second. Fps stays 0 until the first second has passed.
            if (totalElapsedTime >= 1.0f)
            {
                fps = frameCount;
                frameCount = 0;
                totalElapsedTime = 0.0f;
            }
        }
        #endregion
    }
}
