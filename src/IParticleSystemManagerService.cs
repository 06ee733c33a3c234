#region Using Directives
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion

namespace Hexement
{
    /// <summary>
    /// This interface defines the methods to modify the particle systems added to the engine.
    /// </summary>
    public interface IParticleSystemManagerService
    {
        /// <summary>
        /// Gets the ParticleSystem list.
        /// </summary>
        /// <value>The ParticleSystem list.</value>
        List<ParticleSystem> ParticleSystems { get; }

        /// <summary>
        /// Adds the particle system.
        /// </summary>
        /// <param name="particleSystem">The particle system.</param>
        /// <returns>The ID of the added particle system.</returns>
        int AddParticleSystem(ParticleSystem particleSystem);

        /// <summary>
        /// Removes the particle system at the specified index.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns><c>true</c> if the particle system was removed; otherwise, <c>false</c>.</returns>
        bool RemoveParticleSystem(int id);
    }
}
