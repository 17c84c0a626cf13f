/*
 * Forwards crash reports and user details to the static Raygun client. Each call reads
 * RaygunClient.Current afresh, so calls made before the client is attached do nothing instead of
 * failing.
 */
using System;
using System.Collections.Generic;
using Mindscape.Raygun4Net;

namespace BRIRIBEX.WEEDastic.Diagnostics.Raygun.Bootstrapping.Droid
{
    /// <summary>
    /// Hands the crash reports on to the Raygun client, once it is attached.
    /// </summary>
    public class RaygunClientWrapper : IRaygunClient
    {
        public void SendInBackground(Exception ex, List<string> tags)
        {
            RaygunClient.Current?.SendInBackground(ex, tags);
        }

        public void SetUpUserInformation(string identifier, bool isAnonymous = true, string email = null, string fullName = null, string firstName = null, string uuid = null)
        {
            if (RaygunClient.Current == null) return;

            // Replaces the whole user record on every call, so a field left null here clears the
            // value an earlier call set.
            RaygunClient.Current.UserInfo = new RaygunIdentifierMessage(identifier)
            {
                IsAnonymous = isAnonymous,
                Email = email,
                FullName = fullName,
                FirstName = firstName,
                UUID = uuid
            };
        }
    }
}
