using System;

namespace BRIRIBEX.WEEDastic.Communication
{
    public interface IEmailSender
    {
        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="recipientAddress">The recipient address.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="recipientCcAddress">The cc recipient address; can be null.</param>
        /// <param name="completeAction">The action called after success/error to pending email.</param>
        void SendEmail(string recipientAddress, string subject, string body, string recipientCcAddress, Action<bool> completeAction = null);
    }
}
