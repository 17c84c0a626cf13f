/*
 * Asynchronous push endpoint contract that reads endpoint attributes, subscribes a client and
 * topics, updates user data, unsubscribes by ARN and looks up topics by name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    public interface ISNSManager
    {
        Task<Dictionary<string, string>> GetEndpointAttributes(string endpoint);
        Task<string> SubscribeClient(string userData, string token);
        /// <summary>
        /// Subscribes one endpoint to every given topic and returns the resulting subscriptions as
        /// a list.
        /// </summary>
        Task<List<EndpointSubscription>> SubscribeTopics(string endpoint, List<PushNotificationTopic> topicsList);
        Task<bool> UpdateUserData(string endpoint, string newUserData, string token);
        Task UnsubscribeARN(string subscriptionARN);
        /// <summary>
        /// Turns topic names into PushNotificationTopic entries.
        /// </summary>
        Task<List<PushNotificationTopic>> GetTopicsArns(IEnumerable<string> topicsNameList);
    }
}
