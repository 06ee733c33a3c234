#region Using Directives
#endregion

namespace Hexement
{
    #region Storage Device Types and Events

    /// <summary>
    /// Represents the set of possible responses to a storage device request.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// Automatically select a storage device, if none selected.
        /// </summary>
        None,

        /// <summary>
        /// Prompts the user to select a storage device, if none selected.
        /// </summary>
        Prompt,

        /// <summary>
        /// Forces the user to select a storage device, regardless of whether one is selected.
        /// </summary>
        Force
    };

    #endregion
}
