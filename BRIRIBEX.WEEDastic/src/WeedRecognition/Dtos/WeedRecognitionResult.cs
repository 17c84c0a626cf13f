using System;

namespace BRIRIBEX.WEEDastic.WeedRecognition.Dtos
{
    /// <summary>
    /// Plant recognition result DTO.
    /// </summary>
    public class WeedRecognitionResult
    {
        public double Probability { get; set; }
        public Guid WeedId { get; set; }
        public string EppoCode { get; set; }
    }
}
