// Stand-in for Amazon SNS (query protocol, API version 2010-03-31): the actions the app's
// AmazonSNSManager calls through AWSSDK.SimpleNotificationService (CreatePlatformEndpoint,
// GetEndpointAttributes, SetEndpointAttributes, Subscribe, Unsubscribe, ListTopics), with state in
// memory and XML answers as SNS gives them. The platform applications, topic names and the access
// key the caller must sign with (SigV4 Authorization header) come from the app's settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Stubs.Backend
{
    /// <summary>
    /// Keeps platform endpoints, topics and subscriptions in memory under one lock, and answers
    /// each SNS action with an XML body or an SNS error document. Reply and Error do not write the
    /// response: they set its status, and Write stores the XML in context.Items["body"], which the
    /// server's dispatcher then writes. The topic list is fixed when the service is built from
    /// every environment's settings, using the account and region of its Android application ARN.
    /// For example, an ARN starting "arn:aws:sns:eu-west-1:123" keeps those first five
    /// colon-separated fields as the topic prefix.
    /// </summary>
    internal sealed class SnsService
    {
        const string Ns = "http://sns.amazonaws.com/doc/2010-03-31/";

        sealed class Endpoint
        {
            public string Application;
            public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        }

        readonly object _lock = new object();
        readonly HashSet<string> _accessKeys = new HashSet<string>();
        readonly HashSet<string> _applications = new HashSet<string>();
        readonly List<string> _topics = new List<string>();
        readonly Dictionary<string, Endpoint> _endpoints = new Dictionary<string, Endpoint>();
        readonly Dictionary<string, (string topic, string protocol, string endpoint)> _subscriptions =
            new Dictionary<string, (string, string, string)>();

        /// <summary>Set up from each environment's section of the app's settings file.</summary>
        public SnsService(IEnumerable<JObject> settings)
        {
            foreach (var env in settings)
            {
                _accessKeys.Add((string)env["AmazonAccessKey"]);
                _applications.Add((string)env["AppDroidARN"]);
                _applications.Add((string)env["AppiOSARN"]);
                // The topics PushNotificationsManager asks for: general, per language, per region,
                // in the applications' region and account.
                var prefix = (string)env["PushNotificationsTopicPrefix"];
                var arnPrefix = string.Join(":", ((string)env["AppDroidARN"]).Split(':').Take(5)) + ":";
                var names = new List<string> { "campaigns", "general-updates", "regions" };
                foreach (var lang in new[] { "en", "de" })
                {
                    names.AddRange(new[] { "campaigns-" + lang, "general-updates-" + lang, "regions-" + lang });
                    foreach (var region in new[] { "germany", "austria", "france", "netherlands", "uk", "greenhouse" })
                    {
                        names.Add("regions-" + region);
                        names.Add("regions-" + region + "-" + lang);
                    }
                }
                foreach (var name in names.Distinct())
                {
                    _topics.Add(arnPrefix + prefix + name);
                }
            }
        }

        public void Handle(HttpContext context, IFormCollection form, string authorization)
        {
            string action = form["Action"];
            // Only the access key in the Credential part of the Authorization header is checked;
            // the SigV4 signature, date and scope are ignored, unlike SNS, which rejects a request
            // whose signature does not match.
            var credential = authorization == null ? null
                : authorization.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault(p => p.StartsWith("Credential=", StringComparison.Ordinal));
            var scope = credential?.Substring("Credential=".Length).Split('/');
            if (scope == null || !_accessKeys.Contains(scope[0]))
            {
                Error(context, 403, "InvalidClientTokenId", "The security token included in the request is invalid.");
                return;
            }

            lock (_lock)
            {
                switch (action)
                {
                    case "CreatePlatformEndpoint": CreatePlatformEndpoint(context, form); break;
                    case "GetEndpointAttributes":
                        if (Find(context, form["EndpointArn"], out var ep))
                        {
                            var entries = string.Concat(ep.Attributes.Select(a =>
                                $"<entry><key>{X(a.Key)}</key><value>{X(a.Value)}</value></entry>"));
                            Reply(context, action, $"<Attributes>{entries}</Attributes>");
                        }
                        break;
                    case "SetEndpointAttributes":
                        if (Find(context, form["EndpointArn"], out ep))
                        {
                            foreach (var a in Map(form, "Attributes")) ep.Attributes[a.Key] = a.Value;
                            Reply(context, action, null);
                        }
                        break;
                    case "ListTopics": ListTopics(context, form["NextToken"]); break;
                    case "Subscribe": Subscribe(context, form); break;
                    case "Unsubscribe":
                        if (!_subscriptions.Remove(form["SubscriptionArn"]))
                        {
                            Error(context, 404, "NotFound", "Subscription does not exist");
                            return;
                        }
                        Reply(context, action, null);
                        break;
                    default:
                        Error(context, 400, "InvalidAction", $"The action {action} is not valid for this web service.");
                        break;
                }
            }
        }

        void CreatePlatformEndpoint(HttpContext context, IFormCollection form)
        {
            string app = form["PlatformApplicationArn"], token = form["Token"];
            if (!_applications.Contains(app))
            {
                Error(context, 404, "NotFound", "PlatformApplication does not exist");
                return;
            }
            if (string.IsNullOrEmpty(token))
            {
                Error(context, 400, "InvalidParameter", "Invalid parameter: Token");
                return;
            }
            var attributes = Map(form, "Attributes");
            string userData = form["CustomUserData"];
            if (userData != null) attributes["CustomUserData"] = userData;

            // As SNS does: the same token gives back the same endpoint unless its attributes differ.
            var existing = _endpoints.FirstOrDefault(e => e.Value.Application == app && e.Value.Attributes["Token"] == token);
            if (existing.Key != null)
            {
                bool same = attributes.All(a => existing.Value.Attributes.TryGetValue(a.Key, out var v) && v == a.Value);
                if (!same)
                {
                    Error(context, 400, "InvalidParameter",
                        $"Invalid parameter: Token Reason: Endpoint {existing.Key} already exists with the same Token, but different attributes.");
                    return;
                }
                Reply(context, "CreatePlatformEndpoint", $"<EndpointArn>{X(existing.Key)}</EndpointArn>");
                return;
            }

            // arn:aws:sns:REGION:ACCOUNT:app/PLATFORM/NAME -> arn:aws:sns:REGION:ACCOUNT:endpoint/PLATFORM/NAME/ID
            var arn = app.Replace(":app/", ":endpoint/") + "/" + Guid.NewGuid();
            var endpoint = new Endpoint { Application = app };
            endpoint.Attributes["Enabled"] = "true";
            endpoint.Attributes["Token"] = token;
            foreach (var a in attributes) endpoint.Attributes[a.Key] = a.Value;
            _endpoints[arn] = endpoint;
            Reply(context, "CreatePlatformEndpoint", $"<EndpointArn>{X(arn)}</EndpointArn>");
        }

        void ListTopics(HttpContext context, string nextToken)
        {
            const int page = 100;
            int start = int.TryParse(nextToken, out var n) ? n : 0;
            var members = string.Concat(_topics.Skip(start).Take(page).Select(t => $"<member><TopicArn>{X(t)}</TopicArn></member>"));
            var next = start + page < _topics.Count ? $"<NextToken>{start + page}</NextToken>" : "";
            Reply(context, "ListTopics", $"<Topics>{members}</Topics>{next}");
        }

        void Subscribe(HttpContext context, IFormCollection form)
        {
            string topic = form["TopicArn"], protocol = form["Protocol"], endpoint = form["Endpoint"];
            if (!_topics.Contains(topic))
            {
                Error(context, 404, "NotFound", "Topic does not exist");
                return;
            }
            if (protocol == "application" && !_endpoints.ContainsKey(endpoint ?? ""))
            {
                Error(context, 400, "InvalidParameter", "Invalid parameter: Endpoint");
                return;
            }
            var existing = _subscriptions.FirstOrDefault(s => s.Value == (topic, protocol, endpoint)).Key;
            var arn = existing ?? topic + ":" + Guid.NewGuid();
            _subscriptions[arn] = (topic, protocol, endpoint);
            Reply(context, "Subscribe", $"<SubscriptionArn>{X(arn)}</SubscriptionArn>");
        }

        bool Find(HttpContext context, string arn, out Endpoint endpoint)
        {
            if (arn != null && _endpoints.TryGetValue(arn, out endpoint)) return true;
            endpoint = null;
            Error(context, 404, "NotFound", "Endpoint does not exist");
            return false;
        }

        /// <summary>Reads "Attributes.entry.N.key/value" pairs.</summary>
        static Dictionary<string, string> Map(IFormCollection form, string name)
        {
            var map = new Dictionary<string, string>();
            for (int i = 1; form.ContainsKey($"{name}.entry.{i}.key"); i++)
            {
                map[form[$"{name}.entry.{i}.key"]] = form[$"{name}.entry.{i}.value"];
            }
            return map;
        }

        static string X(string s) => SecurityElement.Escape(s ?? "");

        static void Reply(HttpContext context, string action, string result)
        {
            var body = new StringBuilder();
            body.Append($"<{action}Response xmlns=\"{Ns}\">");
            if (result != null) body.Append($"<{action}Result>{result}</{action}Result>");
            body.Append($"<ResponseMetadata><RequestId>{Guid.NewGuid()}</RequestId></ResponseMetadata></{action}Response>");
            Write(context, 200, body.ToString());
        }

        static void Error(HttpContext context, int status, string code, string message)
        {
            var type = status >= 500 ? "Receiver" : "Sender";
            Write(context, status, $"<ErrorResponse xmlns=\"{Ns}\"><Error><Type>{type}</Type><Code>{code}</Code>" +
                $"<Message>{X(message)}</Message></Error><RequestId>{Guid.NewGuid()}</RequestId></ErrorResponse>");
        }

        static void Write(HttpContext context, int status, string xml)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml";
            context.Items["body"] = "<?xml version=\"1.0\"?>\n" + xml;
        }
    }
}
