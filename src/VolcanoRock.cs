using Microsoft.Xna.Framework;

namespace Hexement
{
    /// <summary>
    /// A rock thrown by an erupting volcano. It flies from its origin to its destination in an
    /// arc, carrying its trail particle system along, and lands on its target cell.
    /// </summary>
    public class VolcanoRock
    {
        /// <summary>
        /// Height of the arc above the straight line, at the middle of the flight.
        /// </summary>
        const float ArcHeight = 400f;

        public Vector3 pos;
        public ParticleSystem ps;
        public bool active = true;
        public TerrainHexagon target;

        Vector3 origin;
        Vector3 destination;
        float flightTime;
        float elapsed;

        /// <summary>
        /// Times are in milliseconds: the whole flight, and how much of it has passed already.
        /// </summary>
        public VolcanoRock(Vector3 Origin, Vector3 Destination, float FlightTime, float Elapsed, TerrainHexagon Target)
        {
            origin = Origin;
            destination = Destination;
            flightTime = FlightTime;
            elapsed = Elapsed;
            target = Target;
            pos = origin;
        }

        /// <summary>
        /// Moves the rock on by the elapsed milliseconds; at the end of its flight it is no longer
        /// active.
        /// </summary>
        public void Update(float Elapsed)
        {
            elapsed += Elapsed;
            float t = elapsed / flightTime;
            if (t >= 1)
            {
                t = 1;
                active = false;
            }
            pos = Vector3.Lerp(origin, destination, t) + new Vector3(0, ArcHeight * 4 * t * (1 - t), 0);
            if (ps != null)
            {
                ps.Position = pos;
                ps.Transform = Matrix.CreateTranslation(pos);
            }
        }
    }
}
