// Stand-ins for the XNA 3 storage device (Microsoft.Xna.Framework.Storage) and the billing and
// sign-in services (Microsoft.Xna.Framework.GamerServices). A storage container is the folder
// SavedGames/<container name> in the user's local application data (XDG_DATA_HOME). The Guide
// answers trial (unpaid): only a test's own call sets SimulateTrialMode; the marketplace buys
// nothing, and no gamer is signed in.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }

    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return new StorageContainer(System.IO.Path.Combine(data, "SavedGames", titleName));
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>Nothing is bought here: the game stays in trial unless a test sets this false.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>Hands back the one storage device at once.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            Task<StorageDevice> result = Task.FromResult(new StorageDevice());
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("marketplace for player " + player + ": nothing bought");
        }
    }

    public class SignedInGamer
    {
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamerCollection
    {
        /// <summary>No gamer is signed in: every pad's entry is null.</summary>
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>The game names this namespace but uses nothing of it.</summary>
    internal class NetworkSession { }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>The game names this namespace but uses nothing of it.</summary>
    internal class MediaPlayer { }
}
