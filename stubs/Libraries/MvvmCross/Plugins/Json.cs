// Stand-in for MvvmCross 5 Json plugin (MvvmCross.Plugins.Json): IMvxJsonConverter over Newtonsoft.Json.
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;
using Newtonsoft.Json;

namespace MvvmCross.Plugins.Json
{
    public class MvxJsonConverter : IMvxJsonConverter
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            NullValueHandling = NullValueHandling.Include
        };

        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise, Settings);

        public T DeserializeObject<T>(string inputText) => JsonConvert.DeserializeObject<T>(inputText, Settings);
    }

    /// <summary>Registers IMvxJsonConverter; the plugin has no platform part.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>The plugin manager of the setup loads it once.</summary>
        public void EnsureLoaded()
        {
            Mvx.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
        }
    }
}
