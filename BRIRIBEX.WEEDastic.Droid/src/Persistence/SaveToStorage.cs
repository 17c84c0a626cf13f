/*
 * Reads and writes files by name in the app's Personal folder, as raw bytes or text, registered
 * with Xamarin.Forms DependencyService so shared code can reach it through ISaveToStorage.
 */
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(BRIRIBEX.WEEDastic.Persistence.SaveToStorage))]

namespace BRIRIBEX.WEEDastic.Persistence
{
    using Environment = System.Environment;

    public class SaveToStorage : ISaveToStorage
    {
        public void SaveToAppStorage(string filename, byte[] file)
        {
            // Path.Combine returns filename unchanged if it is rooted; an existing file is
            // overwritten.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename), file);
        }

        public byte[] LoadFromAppStorage(string filename)
        {
            // Throws if the file does not exist.
            return System.IO.File.ReadAllBytes(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename));
        }
        public void SaveToAppStorage(string filename, string text)
        {
            // Written as UTF-8 without a byte order mark.
            System.IO.File.WriteAllText(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename), text);
        }

        public string LoadAsStringFromAppStorage(string filename)
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename));
        }
    }
}
