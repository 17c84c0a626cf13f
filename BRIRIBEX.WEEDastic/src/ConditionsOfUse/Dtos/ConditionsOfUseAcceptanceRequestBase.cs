using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.Dtos
{
    /// <summary>
    ///     Base class for all Dynamo Conditions of Use acceptance request (POST).
    /// </summary>
    public abstract class ConditionsOfUseAcceptanceRequestBase
    {
        /// <summary>
        ///     Constructs a POST request and populates the HTTP request's body with this object.
        /// </summary>
        public virtual RestRequest ToRestRequest()
        {
            // The whole object, including derived-class properties, is serialized as the JSON body
            // of the POST.
            var request = new RestRequest { Method = Method.POST };
            request.AddJsonBody(this);

            return request;
        }
    }
}
