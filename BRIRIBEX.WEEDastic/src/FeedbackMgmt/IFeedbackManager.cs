/*
 * Contract for sending feedback or missing-weed emails, each with an optional completion callback
 * taking a bool.
 */
using System;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public interface IFeedbackManager
    {
        void SendEmailWithFeedback(string message, Action<bool> completeAction = null);
        void SendEmailWithMissingWeed(string imageId, Action<bool> completeAction = null);
    }
}
