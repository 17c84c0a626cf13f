// Stand-in for RestSharp.Portable.HttpClient (RestSharp.Portable.HttpClient.RestClient): sends a
// RestRequest through System.Net.Http.HttpClient. As in the real library a non-2xx status throws
// HttpRequestException unless IgnoreResponseStatusCode is set; JSON goes through Newtonsoft.Json.
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Http = System.Net.Http;

namespace RestSharp.Portable.HttpClient
{
    public class RestClient : IDisposable
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        // One connection pool for every client; the timeout is applied per request.
        private static readonly Http.HttpClient SharedHttpClient =
            new Http.HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public RestClient()
        {
        }

        public RestClient(Uri baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public RestClient(string baseUrl)
            : this(new Uri(baseUrl))
        {
        }

        public Uri BaseUrl { get; set; }

        /// <summary>Null means the HttpClient default of 100 seconds.</summary>
        public TimeSpan? Timeout { get; set; }

        public IAuthenticator Authenticator { get; set; }

        public bool IgnoreResponseStatusCode { get; set; }

        public Task<IRestResponse> Execute(RestRequest request)
        {
            return Execute(request, CancellationToken.None);
        }

        public async Task<IRestResponse> Execute(RestRequest request, CancellationToken cancellationToken)
        {
            return await SendAsync<object>(request, cancellationToken, false).ConfigureAwait(false);
        }

        public Task<IRestResponse<T>> Execute<T>(RestRequest request)
        {
            return Execute<T>(request, CancellationToken.None);
        }

        public async Task<IRestResponse<T>> Execute<T>(RestRequest request, CancellationToken cancellationToken)
        {
            return await SendAsync<T>(request, cancellationToken, true).ConfigureAwait(false);
        }

        public void Dispose()
        {
        }

        private Uri BuildUri(RestRequest request)
        {
            var resource = request.Resource ?? string.Empty;
            if (Uri.TryCreate(resource, UriKind.Absolute, out var absolute) && resource.Length > 0
                && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
                return absolute;
            if (BaseUrl == null)
                throw new InvalidOperationException("BaseUrl must be set before a request is executed.");
            // An empty resource posts to the base URL as it is.
            if (resource.Length == 0)
                return BaseUrl;
            var baseText = BaseUrl.AbsoluteUri;
            if (!baseText.EndsWith("/", StringComparison.Ordinal))
                baseText += "/";
            return new Uri(new Uri(baseText), resource.TrimStart('/'));
        }

        private async Task<RestResponse<T>> SendAsync<T>(RestRequest request, CancellationToken cancellationToken, bool deserialize)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            var uri = BuildUri(request);
            using (var message = new Http.HttpRequestMessage(new Http.HttpMethod(request.Method.ToString()), uri))
            {
                if (request.HasJsonBody && request.Method != Method.GET)
                {
                    var json = JsonConvert.SerializeObject(request.JsonBody);
                    message.Content = new Http.StringContent(json, Encoding.UTF8, "application/json");
                }

                foreach (var header in request.Headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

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
                            Request = request,
                            ResponseUri = httpResponse.RequestMessage?.RequestUri ?? uri,
                            StatusCode = httpResponse.StatusCode,
                            StatusDescription = httpResponse.ReasonPhrase,
                            ContentType = httpResponse.Content.Headers.ContentType?.MediaType,
                            RawBytes = body,
                            Content = Decode(body, httpResponse.Content.Headers.ContentType?.CharSet),
                        };

                        if (!response.IsSuccess && !IgnoreResponseStatusCode)
                        {
                            throw new Http.HttpRequestException(
                                $"Response status code does not indicate success: {(int)response.StatusCode} ({response.StatusDescription}).",
                                null,
                                response.StatusCode);
                        }

                        if (deserialize && !string.IsNullOrWhiteSpace(response.Content))
                        {
                            try
                            {
                                response.Data = JsonConvert.DeserializeObject<T>(response.Content);
                            }
                            catch (JsonException) when (!response.IsSuccess)
                            {
                                // An error body need not be the expected JSON; Data stays default.
                            }
                        }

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
