/*
 * Stored push notification topic pairing a topic name with its ARN, with a fresh Guid id from
 * EntityBase.
 */
using BRIRIBEX.WEEDastic.Testability;
using SQLite;
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    public class PushNotificationTopic : EntityBase
    {
        /// <summary>
        /// For deserialization only; leaves both the name and the ARN null.
        /// </summary>
        [Obsolete("Constructor exists for deserialization purposes only.")]
        [ExcludeFromCodeCoverage(Justification = "Exists for deserialization purposes only.")]
        public PushNotificationTopic()
        { }

        /// <summary>
        /// Note the argument order: name first, then ARN.
        /// </summary>
        public PushNotificationTopic(string topicName, string topicArn)
        {
            TopicArn = topicArn;
            TopicName = topicName;
        }

        public string TopicName { get; set; }
        public string TopicArn { get; set; }
    }
}
