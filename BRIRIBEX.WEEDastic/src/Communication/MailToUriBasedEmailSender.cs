using System;
using BRIRIBEX.WEEDastic.Diagnostics;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Communication
{
    /// <summary>
    /// Sends an e-mail by opening a mailto: URI, which hands it to the device's mail app.
    /// </summary>
    public class MailToUriBasedEmailSender : IEmailSender
    {
        public void SendEmail(string recipientAddress, string subject, string body, string recipientCcAddress, Action<bool> completeAction = null)
        {
            // Null and empty both count as missing; a whitespace-only address passes.
            if (string.IsNullOrEmpty(recipientAddress)) throw new ArgumentNullException(nameof(recipientAddress));

            // Subject and body are percent-encoded, so spaces, '&' or '?' in them cannot split the
            // query.
            var uri = "mailto:" + recipientAddress
                      + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty)
                      + "&body=" + Uri.EscapeDataString(body ?? string.Empty);
            if (!string.IsNullOrEmpty(recipientCcAddress))
            {
                uri += "&cc=" + Uri.EscapeDataString(recipientCcAddress);
            }

            bool sent;
            try
            {
                // Success only means the URI was handed off, not that any mail was sent.
                Device.OpenUri(new Uri(uri));
                sent = true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("E-mail could not be handed to the mail app: " + ex.Message);
                sent = false;
            }

            // Called synchronously with the outcome; a null callback is allowed.
            completeAction?.Invoke(sent);
        }
    }
}
