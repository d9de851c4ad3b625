using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TalreLio.DAL.WebService
{
    /// <summary>
    /// Callback-style request to the app service: {serviceUrl}/{method}/{p1}/{p2}.../xml|json, the
    /// same form as ServiceProxy.GetUri. Parameter values go into the path unescaped. The events
    /// fire on the HttpClient's background thread, not on the caller's.
    /// </summary>
    public class Request
    {
        public enum ServiceOutputFormat
        {
            Xml = 0,
            Json
        }

        public enum RequestOutputType
        {
            Raw = 0,
            Int
        }

        public enum UriParameterStyle
        {
            Rest = 0
        }

        static readonly HttpClient client = new HttpClient();

        public event EventHandler<RequestEventArgs> OnComplete;
        public event EventHandler<RequestEventArgs> OnFailure;

        string serviceUrl;
        string method;
        ServiceOutputFormat format;
        List<RequestParameter> parameters;
        List<RequestHttpHeader> headers;

        public UriParameterStyle UriStyle { get; set; }

        public Request(string serviceUrl, string method, ServiceOutputFormat format, RequestOutputType outputType)
            : this(serviceUrl, method, format, outputType, null, null)
        {
        }

        public Request(string serviceUrl, string method, ServiceOutputFormat format, RequestOutputType outputType,
            List<RequestParameter> parameters, List<RequestHttpHeader> headers)
        {
            this.serviceUrl = serviceUrl;
            this.method = method;
            this.format = format;
            this.parameters = parameters;
            this.headers = headers;
        }

        /// <summary>GET with the parameters as path segments.</summary>
        public void Run()
        {
            _ = Send(new HttpRequestMessage(HttpMethod.Get, GetUri(true)));
        }

        /// <summary>POST of the payload (PostPayload XML) to {serviceUrl}/{method}/xml|json; the
        /// content type follows the format, as in ServiceProxy.Post/PostJson.</summary>
        public void RunPost(string payload)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, GetUri(false));
            message.Content = new StringContent(payload ?? "", Encoding.UTF8,
                format == ServiceOutputFormat.Json ? "application/json" : "application/xml");
            _ = Send(message);
        }

        string GetUri(bool withParameters)
        {
            var url = serviceUrl + "/" + method;
            if (withParameters && parameters != null)
            {
                foreach (var p in parameters)
                {
                    url = url + "/" + p.Value;
                }
            }
            return url + (format == ServiceOutputFormat.Json ? "/json" : "/xml");
        }

        async Task Send(HttpRequestMessage message)
        {
            RequestEventArgs result;
            try
            {
                var auth = Config.GetAuthorizationHeader();
                message.Headers.TryAddWithoutValidation(auth.Name, auth.Value);
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        message.Headers.TryAddWithoutValidation(h.Name, h.Value);
                    }
                }

                using (var response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        var description = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                        OnFailure?.Invoke(this, new RequestEventArgs { Exception = new HttpRequestException(description), ErrorDescription = description });
                        return;
                    }
                    result = new RequestEventArgs { Result = body };
                }
            }
            catch (Exception ex)
            {
                OnFailure?.Invoke(this, new RequestEventArgs { Exception = ex, ErrorDescription = ex.Message });
                return;
            }

            OnComplete?.Invoke(this, result);
        }
    }
}
