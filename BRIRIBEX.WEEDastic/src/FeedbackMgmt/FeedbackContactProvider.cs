/*
 * Supplies feedback contact details by region and formats single contact properties for display or
 * mailing. Lookup falls back to the first stored contact when the region has no entry, so every
 * region resolves to the contact stored under the empty-string key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public class FeedbackContactProvider : IFeedbackContactsProvider
    {
        /// <summary>
        /// The empty-string key holds the default contact; FeedbackManager asks for it directly to
        /// get its cc address.
        /// </summary>
        private readonly Dictionary<string, FeedbackContact> _feedbackContacts = new Dictionary<string, FeedbackContact>
        {
            {
                string.Empty, new FeedbackContact
                    {
                        EmailAddress = "field.support@contoso.example",
                        Phone = "+00 000 0000000",
                        FullName = "Contoso Field Support"
                    }
            }
        };

        [TraceAspect]
        public string GetContactProperty(FeedbackContactPropertyTypes propertyType, string region)
        {
            var feedbackContact = GetContactForRegion(region);

            switch (propertyType)
            {
                // Joins name and phone with one space, dropping the phone and space when the phone
                // is null or empty.
                case FeedbackContactPropertyTypes.FullNameAndPhone:
                {
                    if (!string.IsNullOrEmpty(feedbackContact.Phone))
                    {
                        return feedbackContact.FullName + " " + feedbackContact.Phone;
                    }
                    return feedbackContact.FullName;
                }

                case FeedbackContactPropertyTypes.EmailAddress:
                {
                    return feedbackContact.EmailAddress;
                }

                // Any other enum value throws NotSupportedException naming the value.
                default:
                {
                    throw new NotSupportedException(string.Format("Property type '{0}' is not supported.", propertyType));
                }
            }
        }

        [TraceAspect]
        public FeedbackContact GetContactForRegion(string region)
        {
            // An exact key wins; otherwise the first entry is returned, or null if the dictionary
            // were empty. For example, a region string of "DE" has no entry and yields the default
            // contact. A null region throws, because Dictionary.ContainsKey rejects null keys.
            return !_feedbackContacts.ContainsKey(region)
                       ? _feedbackContacts.Any() ? _feedbackContacts.FirstOrDefault().Value : null
                       : _feedbackContacts[region];
        }
    }
}
