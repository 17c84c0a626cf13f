// Stand-in for Android.Resource (the framework's resource ids) and the Android.Media namespace the app imports.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
        }

        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
        }
    }
}

namespace Android.Media
{
    /// <summary>Audio streams (imported by the camera renderer; no sound is made).</summary>
    public enum Stream
    {
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5
    }
}
