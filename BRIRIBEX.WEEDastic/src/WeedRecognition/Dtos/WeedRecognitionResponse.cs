/*
 * Recognition service reply: candidate results plus a status code and description.
 */
namespace BRIRIBEX.WEEDastic.WeedRecognition.Dtos
{
    /// <summary>
    /// Plant recognition response DTO.
    /// </summary>
    public class WeedRecognitionResponse
    {
        public WeedRecognitionResponse()
        {
            // Starts with an empty array, so Results is non-null unless a caller or
            // deserialization sets it to null.
            Results = new WeedRecognitionResult[0];
        }

        public WeedRecognitionResult[] Results { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
    }
}
