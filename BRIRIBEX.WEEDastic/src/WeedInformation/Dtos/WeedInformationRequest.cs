/*
 * Builds REST requests for the weed information service. The base class turns a request object
 * into a POST whose JSON body is that object itself. The V2 subclass takes the same POST and adds
 * an API version 2 header to it.
 */
using System;
using BRIRIBEX.WEEDastic.ApiVersioning;
using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.WeedInformation.Dtos
{
	public class WeedInformationRequestV2 : WeedInformationRequestBase
	{
		public string CountryCode { get; set; }

        #region public methods

        public override RestRequest ToRestRequest()
        {
		    var request = base.ToRestRequest();
				
			// add version header for APIs with version 2 #522
		    return request.AddApiVersionHeader(2);
        }
        #endregion
    }
    /// <summary>
    /// Sends the base POST unchanged, with no version header.
    /// </summary>
    public class WeedInformationRequest : WeedInformationRequestBase
    {
    }

    public abstract class WeedInformationRequestBase
    {
        public Guid[] WeedIds { get; set; }

        #region public methods

        public virtual RestRequest ToRestRequest()
        {
            var request = new RestRequest
            {
                Method = Method.POST
            };
            request.AddJsonBody(this);
            return request;
        }

        #endregion
    }
}
