// Stand-in for Mindscape.Raygun4Net (RaygunClient, RaygunIdentifierMessage), the crash-report
// service. Nothing goes over the network: every report is kept in RaygunClient.SentReports and
// one line is written to standard error. As in the real library, RaygunClient.Current is null
// until Attach or Initialize has been called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mindscape.Raygun4Net
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }

        public bool IsAnonymous { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public string FirstName { get; set; }

        public string UUID { get; set; }
    }

    /// <summary>One report as it would have been sent.</summary>
    public class RaygunSentReport
    {
        public string ApiKey { get; set; }

        public DateTime OccurredOnUtc { get; set; }

        public Exception Exception { get; set; }

        public IList<string> Tags { get; set; }

        public IDictionary UserCustomData { get; set; }

        public string User { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }
    }

    public class RaygunClient
    {
        private static readonly List<RaygunSentReport> Sent = new List<RaygunSentReport>();

        public RaygunClient(string apiKey)
        {
            ApiKey = apiKey;
        }

        public static RaygunClient Current { get; private set; }

        /// <summary>Copy of every report sent by any client, oldest first.</summary>
        public static IReadOnlyList<RaygunSentReport> SentReports
        {
            get
            {
                lock (Sent)
                {
                    return Sent.ToArray();
                }
            }
        }

        public string ApiKey { get; }

        public string User { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        public static void Attach(string apiKey)
        {
            Initialize(apiKey);
        }

        public static void Attach(string apiKey, string user)
        {
            Initialize(apiKey).User = user;
        }

        public static RaygunClient Initialize(string apiKey)
        {
            Current = new RaygunClient(apiKey);
            return Current;
        }

        public static void ClearSentReports()
        {
            lock (Sent)
            {
                Sent.Clear();
            }
        }

        public void SendInBackground(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
        {
            Record(exception, tags, userCustomData);
        }

        private void Record(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            if (exception == null) return;
            var report = new RaygunSentReport
            {
                ApiKey = ApiKey,
                OccurredOnUtc = DateTime.UtcNow,
                Exception = exception,
                Tags = tags?.ToList() ?? new List<string>(),
                UserCustomData = userCustomData,
                User = User,
                UserInfo = UserInfo,
            };
            lock (Sent)
            {
                Sent.Add(report);
            }
            var tagText = report.Tags.Count == 0 ? string.Empty : " [" + string.Join(", ", report.Tags) + "]";
            Console.Error.WriteLine($"[Raygun] {exception.GetType().FullName}: {exception.Message}{tagText}");
        }
    }
}
