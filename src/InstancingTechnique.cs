namespace Hexement
{
    #region Instancing Property Enums

    /// <summary>
    /// Represents the different instancing techniques that can be used.
    /// </summary>
    public enum InstancingTechnique
    {
        /// <summary>
        /// Uses vfetch to send per-instance data to shader constants. Works on Xbox 360
        /// and on high end PCs.
        /// </summary>
        VFetchInstancing,

        /// <summary>
        /// Renders the instanced meshes without instancing. Works on all platforms.
        /// </summary>
        NoInstancing,

        /// <summary>
        /// Renders the instanced meshes without instancing and also 
        /// disables state batching. Works on all platforms.
        /// </summary>
        NoInstancingOrStateBatching,
    }

    #endregion
}
