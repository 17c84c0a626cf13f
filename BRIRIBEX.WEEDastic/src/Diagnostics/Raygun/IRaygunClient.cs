/*
 * Contract for sending exceptions with tags to Raygun in the background and for setting the user
 * that reports belong to; the user defaults to anonymous.
 */
using System;
using System.Collections.Generic;

namespace BRIRIBEX.WEEDastic.Diagnostics.Raygun
{
    public interface IRaygunClient
    {
        void SendInBackground(Exception ex, List<string> tags);

        void SetUpUserInformation(
         string identifier,
         bool isAnonymous = true,
         string email = null,
         string fullName = null,
         string firstName = null,
        string uuid = null
     );

    }
}
