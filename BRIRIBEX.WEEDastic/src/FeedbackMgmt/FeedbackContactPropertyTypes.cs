/*
 * Selects which feedback contact property to fetch: name and phone together, or email.
 */
namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public enum FeedbackContactPropertyTypes
    {
        FullNameAndPhone = 0,
        EmailAddress = 1
    }
}
