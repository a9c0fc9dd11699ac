// Stand-in for the EasyStorage library (an outside storage helper that no registry serves).
// A PC has one storage place: the user's local application data folder, one folder per
// container under a folder named after the program.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public enum SaveDeviceEventResponse
    {
        Silent
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    /// <summary>
    /// Saves, loads and checks real files. PromptForDevice makes the next Update raise
    /// DeviceSelected, since there is no device to choose.
    /// </summary>
    public class SharedSaveDevice : GameComponent
    {
        bool promptPending;

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public SharedSaveDevice()
            : base(null)
        {
        }

        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending)
            {
                promptPending = false;
                DeviceSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            string path = GetPath(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                saveAction(stream);
            }
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(GetPath(containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(GetPath(containerName, fileName));
        }

        static string GetPath(string containerName, string fileName)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(root, Assembly.GetEntryAssembly().GetName().Name, containerName, fileName);
        }
    }
}
