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
    /// <summary>Audio streams: the camera renderer imports the namespace and uses none of them (no sound is made).</summary>
    public enum Stream
    {
    }
}
