/*
 * Saves and loads app-storage files by name, either as byte arrays or as text.
 */
namespace BRIRIBEX.WEEDastic.Persistence.Repositories
{
    public interface ISaveToStorage
    {
        void SaveToAppStorage(string filename, byte[] file);

        byte[] LoadFromAppStorage(string filename);

        void SaveToAppStorage(string filename, string text);

        string LoadAsStringFromAppStorage(string filename);
    }
}
