using System;
using Microsoft.Xna.Framework;

namespace Hexement
{
    /// <summary>
    /// An emitter which emits around a ring of the specified radius
    /// </summary>
    public class RingEmitter : Emitter
    {
        #region Fields
        /// <summary>
        /// Radius of the ring
        /// </summary>
        private float _radius = 1;
        /// <summary>
        /// Determines if emites are reemited around the ring or anywhere in a disk of _radius.
        /// </summary>
        private bool _isConstant;

        #endregion
        #region Functions and Constructors
        public float Radius
        {
            get
            {
                return _radius;
            }
            set { _radius = value; }
        }

        public RingEmitter() : base()
        {
            
        }
        /// <summary>
        /// Radius sets the size of the ring; constant picks the surface branch in EmittPosition.
        /// </summary>
        public RingEmitter(float radius, bool constant) : base()
        {
            _radius = radius;
            _isConstant = constant;
        }

        public bool IsConstant {
            get { return _isConstant; }
            set { _isConstant = value; }
        }
        /// <summary>
        /// Emittes inside the ring or along the radius
        /// </summary>
        /// <param name="position"></param>
        /// <param name="direction"></param>
        public override void EmittPosition(out Vector3 position, out Vector3 direction)
        {
            if (_isConstant)
            {
                // A half angle of 180 lets the rotation point the (1,1,1) vector anywhere, so the
                // point lands on a sphere of length sqrt(3) times the radius around Position, not
                // on a flat ring.
                position = EmitDirection(new Vector3(1, 1, 1), 180) * _radius + Position;
            }
            else
            {
                // Each axis is drawn from Position minus Radius to Position plus Radius, so the
                // area filled is a square box, not a disk.
                float randx = (float)(Random.NextDouble() * (Radius*2) - Radius + Position.X);
                float randy = (float)(Random.NextDouble() * (Radius*2) - Radius + Position.Y);
                float randz = (float)(Random.NextDouble() * (Radius*2) - Radius + Position.Z);

                position = new Vector3(randx, randy, randz);
                
            }
            // Height is forced to 20 whichever branch ran, so the vertical spread of both branches
            // is thrown away.
            position.Y = 20;
            direction = new Vector3(
                 (float)(Random.NextDouble() * 2 - 1),
                 (float)(Random.NextDouble() * 2 - 1),
                 (float)(Random.NextDouble() * 2 - 1)
                );

            // Zeroing Y before normalizing keeps the direction flat, with length 1. If all three
            // draws come out zero, Normalize gets a zero vector.
            direction.Y = 0.0f;
            direction.Normalize();
        }
        #endregion
    }
}
