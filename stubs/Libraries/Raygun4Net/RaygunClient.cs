// Stand-in for Mindscape.Raygun4Net (RaygunClient, RaygunIdentifierMessage), the crash-report
// service. Nothing goes over the network and nothing is kept: each report sent is written as one
// line to standard error. As in the real library, RaygunClient.Current is null until Attach has
// been called.
using System;
using System.Collections.Generic;

namespace Mindscape.Raygun4Net
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
        }

        public bool IsAnonymous { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public string FirstName { get; set; }

        public string UUID { get; set; }
    }

    public class RaygunClient
    {
        public static RaygunClient Current { get; private set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        public static void Attach(string apiKey)
        {
            Current = new RaygunClient();
        }

        public void SendInBackground(Exception exception, IList<string> tags = null)
        {
            if (exception == null) return;
            var tagText = tags == null || tags.Count == 0 ? string.Empty : " [" + string.Join(", ", tags) + "]";
            Console.Error.WriteLine($"[Raygun] {exception.GetType().FullName}: {exception.Message}{tagText}");
        }
    }
}
