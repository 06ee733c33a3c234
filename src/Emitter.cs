#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;

#endregion

namespace Hexement
{
    /// <summary>
    /// Abstract class which defines the emitter functions of a particle systems.
    /// </summary>
    public abstract class Emitter
    {
        #region Fields

        /// <summary>
        /// One generator per emitter; subclasses reach it through Random so that all draws share
        /// one sequence.
        /// </summary>
        private Random _random = new Random();

        // Position of the origin of the particle
        private Vector3 _position;

        #endregion
        #region Backing Methods for Particle System

        /// <summary>
        /// Selects the position and direction of the next position to be emmited.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="direction"></param>
        public abstract void EmittPosition(out Vector3 position, out Vector3 direction);

        /// <summary>
        /// Gets and sets the position from which the particles will be emitted/
        /// </summary>
        public Vector3 Position {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Gets the random number generators with which to create random directions. 
        /// </summary>
        public Random Random {
            get { return _random; }
        }

        /// <summary>
        /// Copies the emitter, so that the copy keeps a position of its own. The copy shares the
        /// random sequence.
        /// </summary>
        public Emitter Clone()
        {
            return (Emitter)MemberwiseClone();
        }

        /// <summary>
        /// Selects a random direction with in the cone facing direction with angle halfAngle.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="halfAngle"></param>
        /// <returns></returns>
        protected Vector3 EmitDirection(Vector3 direction, float halfAngle)
        {
            // Each angle is drawn uniformly from -halfAngle to +halfAngle in degrees, so halfAngle
            // 30 gives angles between -30 and 30.
            float angleZ = (float)(_random.NextDouble() * (halfAngle * 2) - halfAngle);
            float angleX = (float)(_random.NextDouble() * (halfAngle * 2) - halfAngle);
            float angleY = (float)(_random.NextDouble() * (halfAngle * 2) - halfAngle);

            // build a rotation matrix out of our random euler angles
            Matrix directionMatrix = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(angleX), MathHelper.ToRadians(angleZ), MathHelper.ToRadians(angleY));

            // rotate the normal vector by the random rotation matrix to get our final normal.
            return Vector3.TransformNormal(direction, directionMatrix);
        }
        #endregion
    }
}
