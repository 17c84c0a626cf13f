// Stand-in for MvvmCross 5 Accelerometer plugin (MvvmCross.Plugins.Accelerometer): the sensor contract and its reading.
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Accelerometer
{
    public class MvxAccelerometerReading
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public interface IMvxAccelerometer
    {
        void Start();
        void Stop();
        bool Started { get; }

        /// <summary>Null until the first reading after Start.</summary>
        MvxAccelerometerReading LastReading { get; }
    }

    /// <summary>Loads the platform adaption MvvmCross.Plugins.Accelerometer.{Platform}.Plugin, which registers the sensor.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
