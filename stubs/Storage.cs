// A stand-in for XNA's Microsoft.Xna.Framework.Storage (the console's storage device), which
// MonoGame does not have. There is one device, a folder of this machine, chosen at once without a
// selector: each container is a folder below it, and its files are real files, so saves survive a
// restart. Only what the game calls is here.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// The device's folder: ~/.local/share/SavedGames here; tests use a folder of their own.
        /// </summary>
        internal static string RootFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "SavedGames");

        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Completed(new StorageDevice(), callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(RootFolder, displayName);
            Directory.CreateDirectory(folder);
            return Completed(new StorageContainer(folder), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        static IAsyncResult Completed<T>(T value, AsyncCallback callback)
        {
            Task<T> result = Task.FromResult(value);
            if (callback != null)
                callback(result);
            return result;
        }
    }

    public sealed class StorageContainer
    {
        readonly string m_folder;

        internal StorageContainer(string pFolder)
        {
            m_folder = pFolder;
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(m_folder, file), fileMode);
        }
    }
}
