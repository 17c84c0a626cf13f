/*
 * MvvmCross messenger message carrying a photo's recognition outcome: names, weed id, recognized
 * flag, recommendations, description and probability.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.WeedRecognition.Messages
{
    public class RecognitionResultsMessage : MvxMessage
    {
        public bool IsRecognized { get; private set; }
        public Guid PhotoId { get; private set; }
        /// <summary>
        /// Only WeedId has a public setter; the other properties are set only by the constructors.
        /// </summary>
        public Guid WeedId { get; set; }

        public string LatinName { get; private set; }
        public string LocalName { get; private set; }
        public string SerializedProductRecommendationUrls { get; private set; }
        public string PlantDescription { get; private set; }
        public double Probability { get; private set; }

        /// <summary>
        /// Short form that sets only the photo id, so IsRecognized is false and the names are null.
        /// </summary>
        public RecognitionResultsMessage(object sender, Guid photoId)
            : base(sender)
        {
            PhotoId = photoId;
        }

        /// <summary>
        /// Optional values default to an empty Guid photo id, not recognized, no recommendations or
        /// description, and a probability of zero.
        /// </summary>
        public RecognitionResultsMessage(object sender, string latinName, string localName, Guid weedId,
            Guid photoId = new Guid(), bool isRecognized = false,
            string serializedProductRecommendationUrls = null, string plantDescription = null, double probability = 0)
            : base(sender)
        {
            LatinName = latinName;
            LocalName = localName;
            IsRecognized = isRecognized;
            PhotoId = photoId;

            WeedId = weedId;
            SerializedProductRecommendationUrls = serializedProductRecommendationUrls;
            PlantDescription = plantDescription;
            Probability = probability;
        }
    }
}
