/*
 * Contract returning feedback contact details for a region, either one property as text or the
 * whole contact.
 */
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public interface IFeedbackContactsProvider
    {
        string GetContactProperty(FeedbackContactPropertyTypes propertyType, string region);
        FeedbackContact GetContactForRegion(string region);
    }
}
