/*
 * Deep-copies any object through a JSON round trip using Newtonsoft.Json.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using Newtonsoft.Json;

namespace BRIRIBEX.WEEDastic.Entities
{
    public static class WeedInformationExtensionMethods
    {
        /// <summary>
        /// Null gives default(T). Only JSON-serializable state survives the copy, so copied types
        /// must round-trip.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }

            string serializedWeed = JsonConvert.SerializeObject(source);

            return JsonConvert.DeserializeObject<T>(serializedWeed);
        }
    }
}
