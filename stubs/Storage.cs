// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame 3.8.3 lacks.
// The one storage device is the user's local application data folder; a container is a real
// folder there, named after it, so saves last between runs.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string name)
        {
            return new StorageContainer(name);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        public StorageContainer(string name)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
            Directory.CreateDirectory(Path);
        }

        public void Dispose() { }
    }
}
