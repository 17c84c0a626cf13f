/*
 * Contact details for feedback: email address, full name and phone number.
 */
namespace BRIRIBEX.WEEDastic.Entities
{
    public class FeedbackContact
    {
        public string EmailAddress { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
    }
}
