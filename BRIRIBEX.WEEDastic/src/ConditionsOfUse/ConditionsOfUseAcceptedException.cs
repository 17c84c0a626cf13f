/*
 * Exception whose message records an accepted language code and text hash, writing "<NULL>" for a
 * missing value; the checker below sends it to Raygun as a report instead of throwing it.
 */
using System;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse
{
    public class ConditionsOfUseAcceptedException : Exception
    {
        public ConditionsOfUseAcceptedException(ResourceVersionInfo versionInfo) : base(
            $"User has accepted conditions of use in language '{versionInfo.LanguageCode ?? "<NULL>"}' with hash code '{versionInfo.HashCode ?? "<NULL>"}'. " +
            "See raw data in Raygun for additional information.")
        {
        }
    }
}
