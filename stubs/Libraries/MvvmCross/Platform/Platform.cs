// Stand-in for MvvmCross 5 (MvvmCross.Platform.Platform): the JSON converter contract and setup bootstrap actions.

namespace MvvmCross.Platform.Platform
{
    public interface IMvxJsonConverter
    {
        string SerializeObject(object toSerialise);
        T DeserializeObject<T>(string inputText);
    }

    /// <summary>Found by type in the app's assembly during setup, created and run once.</summary>
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}
