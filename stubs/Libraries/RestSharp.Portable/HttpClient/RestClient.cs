// Stand-in for RestSharp.Portable.HttpClient (RestSharp.Portable.HttpClient.RestClient): sends a
// RestRequest to BaseUrl through System.Net.Http.HttpClient. As in the real library a non-2xx
// status throws HttpRequestException; JSON goes through Newtonsoft.Json.
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Http = System.Net.Http;

namespace RestSharp.Portable.HttpClient
{
    public class RestClient
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        // One connection pool for every client; the timeout is applied per request.
        private static readonly Http.HttpClient SharedHttpClient =
            new Http.HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public Uri BaseUrl { get; set; }

        /// <summary>Null means the HttpClient default of 100 seconds.</summary>
        public TimeSpan? Timeout { get; set; }

        public IAuthenticator Authenticator { get; set; }

        public Task<IRestResponse<T>> Execute<T>(RestRequest request)
        {
            return Execute<T>(request, CancellationToken.None);
        }

        public async Task<IRestResponse<T>> Execute<T>(RestRequest request, CancellationToken cancellationToken)
        {
            return await SendAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        private async Task<RestResponse<T>> SendAsync<T>(RestRequest request, CancellationToken cancellationToken)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            var uri = BaseUrl ?? throw new InvalidOperationException("BaseUrl must be set before a request is executed.");
            // A request has no resource path in this stub, so the message always goes to BaseUrl
            // itself, whereas RestSharp.Portable combines BaseUrl with the request's resource.
            using (var message = new Http.HttpRequestMessage(new Http.HttpMethod(request.Method.ToString()), uri))
            {
                if (request.HasJsonBody && request.Method != Method.GET)
                {
                    var json = JsonConvert.SerializeObject(request.JsonBody);
                    message.Content = new Http.StringContent(json, Encoding.UTF8, "application/json");
                }

                foreach (var header in request.Headers)
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);

                Authenticator?.Authenticate(message);

                var timeout = Timeout ?? DefaultTimeout;
                using (var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    timeoutSource.CancelAfter(timeout);
                    Http.HttpResponseMessage httpResponse;
                    byte[] body;
                    try
                    {
                        httpResponse = await SharedHttpClient.SendAsync(message, timeoutSource.Token).ConfigureAwait(false);
                        body = await httpResponse.Content.ReadAsByteArrayAsync(timeoutSource.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException ex) when (!cancellationToken.IsCancellationRequested)
                    {
                        throw new TaskCanceledException(
                            $"The request to {uri} was canceled after the timeout of {timeout.TotalSeconds} seconds.",
                            new TimeoutException(ex.Message, ex));
                    }

                    using (httpResponse)
                    {
                        var response = new RestResponse<T>
                        {
                            StatusCode = httpResponse.StatusCode,
                            Content = Decode(body, httpResponse.Content.Headers.ContentType?.CharSet),
                        };

                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            throw new Http.HttpRequestException(
                                $"Response status code does not indicate success: {(int)response.StatusCode} ({httpResponse.ReasonPhrase}).",
                                null,
                                response.StatusCode);
                        }

                        if (!string.IsNullOrWhiteSpace(response.Content))
                            response.Data = JsonConvert.DeserializeObject<T>(response.Content);

                        return response;
                    }
                }
            }
        }

        private static string Decode(byte[] body, string charset)
        {
            if (body == null || body.Length == 0)
                return string.Empty;
            var encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try
                {
                    encoding = Encoding.GetEncoding(charset.Trim('"'));
                }
                catch (ArgumentException)
                {
                }
            }
            return encoding.GetString(body);
        }
    }
}
