#region Using Statements
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Hexement
{
    /// <summary>
    /// Holds the storage device that the saved games and high scores are kept on, as the Guide's
    /// storage device selector hands it back.
    /// </summary>
    public class StorageDeviceManager
    {
        /// <summary>
        /// Null until a device has been selected.
        /// </summary>
        public StorageDevice Device { get; private set; }

        /// <summary>
        /// Shows the storage device selector; Device is set once the player has chosen.
        /// </summary>
        public void PromptForDevice()
        {
            Guide.BeginShowStorageDeviceSelector(DeviceSelected, null);
        }

        void DeviceSelected(IAsyncResult result)
        {
            Device = Guide.EndShowStorageDeviceSelector(result);
        }
    }
}
