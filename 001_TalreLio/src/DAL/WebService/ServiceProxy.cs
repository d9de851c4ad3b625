/*
 * Builds and sends HTTP requests to a web service whose base address comes from ServiceInfo, and
 * returns the response body as text or as T. A caller creates a proxy, sets ApiMethod, Format and
 * parameters, then calls Get, a Post variant or the connectivity check. Each of these sets the
 * httpMethod field and then builds the address through GetUri, which reads that field. Every
 * constructor, every Post call and the connectivity check create a new HttpClient and store it in
 * the static client field, which Get then uses. Get records the status details of its last call in
 * properties; the Post variants record only the elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using TalreLio.DAL.WebService;
using Newtonsoft.Json;
using TalreLio.Utils;
using Newtonsoft.Json.Linq;
using TalreLio.Localization;
using AlreTor.BLL.RxUI;


namespace TalreLio.DAL.WebService
{
    /// <summary>
    /// T is only the result type of Get; the Post methods return string and the connectivity check
    /// returns bool, whatever T is.
    /// </summary>
    public class ServiceProxy<T>
    {
        public const string APP_SERVICE_URL = "https://app.example/appservice";
        public const string APP_SERVICE_TEST_URL = "https://appservicetest.example/";

        /// <summary>
        /// The image-size Post overload returns this text instead of a response body when the user
        /// declines the size warning, so callers must compare against it before treating the result
        /// as data.
        /// </summary>
        public const string PostCancelledByUser = "POST_CANCELLED_BY_USER";

        public enum ExecutionMode
        {
            SingleRequest,
            IncrementalRetryRequests
        }

        public enum Service
        {
            AppService
        }

        /// <summary>
        /// Get, the Post methods and the connectivity check set this field before calling GetUri,
        /// and GetUri reads it to decide whether the parameter lists go into the address; only Get
        /// adds them.
        /// </summary>
        HttpMethod httpMethod;
        /// <summary>
        /// When this is not null at the moment a client is built, GetHttpClient adds the
        /// authorization header from Config to that client.
        /// </summary>
        NetworkCredential credentials = null;
        Service service;
        /// <summary>
        /// Created on the first add. For GET requests the values become path segments in insertion
        /// order, and the names are ignored.
        /// </summary>
        List<RequestParameter> parameters;
        /// <summary>
        /// Created on the first add. For GET requests these become a name=value query string, in
        /// insertion order.
        /// </summary>
        List<RequestParameter> queryStringParameters;

        /// <summary>
        /// A static field in a generic class belongs to one closed type, so
        /// ServiceProxy&lt;string&gt; and ServiceProxy&lt;SomeOther&gt; each hold their own client.
        /// Within one closed type, every instance uses whichever client was built last.
        /// </summary>
        protected static HttpClient client;

        public Global.DataFormat Format { get; set; }
        public string ApiMethod { get; set; }
        public bool IsTest { get; protected set; }
        public string ServiceUrl
        {
            get
            {
                // Read from ServiceInfo every time. Neither IsTest nor the service field affects
                // the result here.
                return ServiceInfo.GetDefaultServiceUrl.Url;
            }
        }

        /// <summary>
        /// Gets the response time (last call made).
        /// </summary>
        /// <value>The response time.</value>
        public double ResponseTime { get; private set; }

        /// <summary>
        /// Gets the URI used in request.
        /// </summary>
        /// <value>The URI.</value>
        public Uri RequestUri { get; private set; }

        public ExecutionMode Execution { get; private set; }

        #region HttpResponseMessage - properties

        /// <summary>
        /// Gets the response message (last call made).
        /// </summary>
        public HttpResponseMessage ResponseMessage { get; private set; }

        /// <summary>
        /// Gets the response status code (last call made).
        /// </summary>
        public HttpStatusCode ResponseStatusCode { get; private set; }

        /// <summary>
        /// Gets the response reason phrase (last call made).
        /// </summary>
        public string ResponseReasonPhrase { get; private set; }

        /// <summary>
        /// Gets a value indicating whether response is ok (last call made).
        /// </summary>
        /// <value><c>true</c> if response ok; otherwise, <c>false</c>.</value>
        public bool ResponseOK
        {
            // Only exactly 200 counts. Another 2xx code such as 204 gives false, even though Get
            // treats it as success and reads the body.
            get { return ResponseStatusCode == HttpStatusCode.OK; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DAL.WebService.ServiceProxy`1"/> class.
        /// </summary>
        public ServiceProxy()
        {
            // Credentials must be loaded before GetHttpClient runs, because the client only gets
            // the authorization header if credentials are already set at that point; this order
            // holds in every constructor.
            credentials = Config.GetCredentials();
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DAL.WebService.ServiceProxy`1"/> class.
        /// </summary>
        public ServiceProxy(Service service)
        {
            this.service = service;
            // AppService is the only enum value, so credentials are always loaded here; any other
            // value would leave them null and the client without the authorization header.
            this.credentials = service == Service.AppService ? Config.GetCredentials() : null;
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        public ServiceProxy(string apiMethod)
        {
            credentials = Config.GetCredentials();
            ApiMethod = apiMethod;
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        public ServiceProxy(ExecutionMode exeMode)
        {
            Execution = exeMode;
            credentials = Config.GetCredentials();
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        public ServiceProxy(Service service, ExecutionMode exeMode)
        {
            this.service = service;
            Execution = exeMode;
            this.credentials = service == Service.AppService ? Config.GetCredentials() : null;
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        public ServiceProxy(string apiMethod, ExecutionMode exeMode)
        {
            credentials = Config.GetCredentials();
            ApiMethod = apiMethod;
            Execution = exeMode;
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            GetHttpClient();
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public void AddRequestParameter(RequestParameter parameter)
        {
            // The list starts as null and is created lazily, so adding is the only way it comes
            // into being apart from ClearRequestParameters.
            if (this.parameters.IsNull())
            {
                this.parameters = new List<RequestParameter>();
            }

            // Duplicates are kept, and order matters because each value becomes the next path
            // segment.
            this.parameters.Add(parameter);
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void AddRequestParameter(string name, string value)
        {
            AddRequestParameter(new RequestParameter(name, value));
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddRequestParameter(string value)
        {
            // An empty name is enough for path use, since GetUri takes only the value of request
            // parameters.
            AddRequestParameter(new RequestParameter(string.Empty, value));
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void AddRequestParameter(string name, int value)
        {
            AddRequestParameter(new RequestParameter(name, value.ToString()));
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddRequestParameter(int value)
        {
            AddRequestParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddRequestParameter(long value)
        {
            AddRequestParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        /// <summary>
        /// Adds the request parameter.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void AddRequestParameter(bool value)
        {
            // bool.ToString gives "True" or "False", so the path segment carries that capitalised
            // text.
            AddRequestParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        public void ClearRequestParameters()
        {
            // Replaces the list with an empty one rather than null; later adds append to it.
            this.parameters = new List<RequestParameter>();
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public void AddQueryStringParameter(RequestParameter parameter)
        {
            if (this.queryStringParameters.IsNull())
            {
                this.queryStringParameters = new List<RequestParameter>();
            }

            this.queryStringParameters.Add(parameter);
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void AddQueryStringParameter(string name, string value)
        {
            AddQueryStringParameter(new RequestParameter(name, value));
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddQueryStringParameter(string value)
        {
            // GetUri writes query parameters as name=value, so an unnamed one appears as "=value".
            AddQueryStringParameter(new RequestParameter(string.Empty, value));
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void AddQueryStringParameter(string name, int value)
        {
            AddQueryStringParameter(new RequestParameter(name, value.ToString()));
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddQueryStringParameter(int value)
        {
            AddQueryStringParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddQueryStringParameter(long value)
        {
            AddQueryStringParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        /// <summary>
        /// Adds the query string parameter.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void AddQueryStringParameter(bool value)
        {
            AddQueryStringParameter(new RequestParameter(string.Empty, value.ToString()));
        }

        public void ClearQueryStringParameters()
        {
            // Replaces the list with an empty one; parameters added afterwards start a new query
            // string.
            this.queryStringParameters = new List<RequestParameter>();
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void Clear()
        {
            // Clients built afterwards by this instance's Post or connectivity calls get no
            // authorization header. The client already stored in the static field keeps the header
            // it was built with.
            credentials = null;
            IsTest = false;
        }

        /// <summary>
        /// Each call creates a fresh client and overwrites the static field. For example, a Post
        /// with timeoutSeconds 30 leaves every later Get of this closed type using a 30-second
        /// timeout until another client is built.
        /// </summary>
        private HttpClient GetHttpClient(int timeoutSeconds)
        {
            var timeout = TimeSpan.FromSeconds(timeoutSeconds);
            client = new HttpClient { Timeout = timeout };
            if (credentials != null)
            {
                var authorizationHeader = Config.GetAuthorizationHeader();
                // The header is added to the new client's default headers, so every request sent
                // through that client carries it.
                client.DefaultRequestHeaders.Add(authorizationHeader.Name, authorizationHeader.Value);
            }

            return client;
        }

        private HttpClient GetHttpClient()
        {
            // The default timeout is 10 seconds.
            return GetHttpClient(10);
        }

        private Uri GetUri()
        {
            // The address is built from the service URL, then ApiMethod, then GET path segments,
            // then the format suffix, and finally the query string.
            var url = ServiceUrl;
            var query = string.Empty;

            if (!string.IsNullOrEmpty(ApiMethod))
                url = url + "/" + ApiMethod;

            // Parameters
            if (this.httpMethod == HttpMethod.Get)
            {
                if (this.parameters.NotNullAndAny())
                    this.parameters.ForEach(p =>
                    {
                        // Each value becomes one path segment. With ApiMethod "M" and values 0 and
                        // 0, the address so far is ServiceUrl + "/M/0/0".
                        url = url + "/" + p.Value;
                    });


                if (this.queryStringParameters.NotNullAndAny())
                {
                    query = "?";
                    this.queryStringParameters.ForEach(p =>
                    {
                        // Every pair is followed by '&' and the last '&' is trimmed below. For
                        // example, a=1 and b=2 give "?a=1&b=2".
                        query = query + string.Format("{0}={1}&", p.Name, p.Value);
                    });

                    query = query.TrimEnd('&');
                }
            }

            // The format suffix comes before the query string. Any format other than Json gives "/xml".
            if (this.Format.IsNull())
            {
                url = url + "/xml";
            }
            else if (Format == Global.DataFormat.Json)
            {
                url = url + "/json";
            }
            else if (Format == Global.DataFormat.Xml)
            {
                url = url + "/xml";
            }
            else
            {
                url = url + "/xml";
            }

            // Full example for a GET with Json format: ServiceUrl/M/0/0/json?a=1&b=2. For a POST
            // the parameter lists are skipped, so the address is ServiceUrl/M/json.
            url = url + query;

            // The Uri constructor throws if the built text is not an absolute address. Every
            // caller calls this inside a try, so such a failure ends as null, false or default.
            RequestUri = new Uri(url, UriKind.Absolute);
            return RequestUri;
        }

        public async Task<T> Get()
        {
            Uri requestUri = null;
            try
            {
                // Timing starts before the address is built.
                var requestTime = DateTime.Now;
                httpMethod = HttpMethod.Get;
                requestUri = GetUri();

                // This uses the static client, which may have been built by another instance or by
                // a Post with a different timeout or without the authorization header.
                ResponseMessage = await client
                    .GetAsync(requestUri)
                    .ConfigureAwait(false);

                // By default GetAsync buffers the whole body before completing, so this time
                // covers the full download but not the string conversion below.
                var respTime = DateTime.Now - requestTime;
                ResponseTime = respTime.TotalSeconds;
                // The status properties change only when a response arrives. After an exception
                // they still hold the values from the previous call.
                ResponseStatusCode = ResponseMessage.StatusCode;
                ResponseReasonPhrase = ResponseMessage.ReasonPhrase;

                if (ResponseMessage.IsSuccessStatusCode)
                {
                    var content = await ResponseMessage.Content.ReadAsStringAsync();
                    // The body text is converted and cast to T; with T as string the result is the
                    // raw body.
                    T obj = (T)Convert.ChangeType(content, typeof(string));
                    return obj;
                }
                else
                {
                    // A status outside 2xx gives default(T), which is null for reference types;
                    // ResponseStatusCode tells the caller which code came back.
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the console and gives default(T), just like a
                // non-2xx status, but without updating the status properties.
                Console.WriteLine(ex);
                return default(T);
            }
        }

        /// <summary>
        /// Sends the text from ToXml with a JSON content type. A network error, a timeout or a
        /// status outside 2xx gives null, as Get does.
        /// </summary>
        public async Task<string> PostJson(PostPayload payload, int timeoutSeconds = 10)
        {
            try
            {
                var requestTime = DateTime.Now;
                httpMethod = HttpMethod.Post;

                // This local name hides the field, but GetHttpClient has already stored the same
                // new client in the static field.
                var client = GetHttpClient(timeoutSeconds);
                {
                    var xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);

                    try
                    {
                        // Console output sits in its own try so that a failure while logging does
                        // not stop the post.
                        Console.WriteLine(xml);
                        // The length is a count of characters, not of encoded UTF-8 bytes, so
                        // non-ASCII text makes the sent body larger than the size shown.
                        Console.WriteLine("Payload length: {0} ({1})", xml.Length, xml.Length.ToReadableFileSize());
                    }
                    catch
                    {
                        Console.WriteLine("Error writing payload info to Console");
                    }

                    var content = new StringContent(xml, System.Text.Encoding.UTF8, "application/json");
                    // httpMethod is Post at this point, so GetUri leaves out both parameter lists
                    // and the address is ServiceUrl/ApiMethod/format.
                    var response = await client.PostAsync(GetUri(), content).ConfigureAwait(false);

                    var respTime = DateTime.Now - requestTime;
                    ResponseTime = respTime.TotalSeconds;
                    // A status outside 2xx throws here and ends in the catch, which returns null.
                    response.EnsureSuccessStatusCode();
                    var r = await response.Content.ReadAsStringAsync();
                    return r;
                }
            }
            catch (Exception)
            {
                // Network errors, timeouts and non-2xx statuses all give null, so null means no
                // usable body.
                return null;
            }
        }

        /// <summary>
        /// This works like PostJson, except that it sends the content type application/xml.
        /// </summary>
        public async Task<string> Post(PostPayload payload, int timeoutSeconds = 10)
        {
            try
            {
                var requestTime = DateTime.Now;
                httpMethod = HttpMethod.Post;

                var client = GetHttpClient(timeoutSeconds);
                {
                    var xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);

                    try
                    {
                        Console.WriteLine(xml);
                        Console.WriteLine("Payload length: {0} ({1})", xml.Length, xml.Length.ToReadableFileSize());
                    }
                    catch
                    {
                        Console.WriteLine("Error writing payload info to Console");
                    }

                    var content = new StringContent(xml, System.Text.Encoding.UTF8, "application/xml");
                    var response = await client.PostAsync(GetUri(), content).ConfigureAwait(false);

                    var respTime = DateTime.Now - requestTime;
                    ResponseTime = respTime.TotalSeconds;
                    response.EnsureSuccessStatusCode();
                    var r = await response.Content.ReadAsStringAsync();
                    return r;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This overload first checks the image size and may ask the user before posting. It also
        /// sends the body without writing it to the console.
        /// </summary>
        public async Task<string> Post(PostPayload payload, Action postBeginAction, ulong imageSize, ulong imageSizeWarningLimit = 500000, int timeoutSeconds = 10)
        {
            try
            {
                var doExec = false;
                // The comparison is strictly greater-than. With the default limit, 500000 bytes
                // posts without asking and 500001 bytes shows the dialog.
                if (imageSize > imageSizeWarningLimit)
                {
                    // Execution waits here until the user answers. The cancel option's label comes
                    // from the translation key "undo".
                    var choice = await RxInteraction.Command.AwaitConfirmationDialog(
                        "Billedet har en filstørrelse på " + ((long)imageSize).ToReadableFileSize() + ". Det kan derfor tage længere tid at opdatere dataene hvis internetforbindelsen er langsom.",
                        RxInteraction.Command.ContinueOption(),
                        RxInteraction.Command.CancelOption(TXT.Get("undo"))
                    );

                    // Only a positive choice lets the post go ahead; any other answer returns the
                    // cancellation text.
                    doExec = choice.IsPositive();
                }
                else
                {
                    doExec = true;
                }

                if (doExec)
                {
                    // postBeginAction runs only after the size check passes and before the
                    // request, so it never runs for a post the user cancelled.
                    if (postBeginAction != null)
                        postBeginAction();

                    var requestTime = DateTime.Now;
                    httpMethod = HttpMethod.Post;

                    var client = GetHttpClient(timeoutSeconds);
                    {
                        var xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
                        var content = new StringContent(xml, System.Text.Encoding.UTF8, "application/xml");
                        var response = await client.PostAsync(GetUri(), content).ConfigureAwait(false);

                        var respTime = DateTime.Now - requestTime;
                        ResponseTime = respTime.TotalSeconds;
                        response.EnsureSuccessStatusCode();
                        var r = await response.Content.ReadAsStringAsync();
                        return r;
                    }
                }
                else
                {
                    // A declined warning returns the text constant rather than null, so the caller
                    // can tell it apart from a failed request.
                    return PostCancelledByUser;
                }

            }
            catch (Exception)
            {
                // Errors in the dialog, the request or the status check all give null.
                return null;
            }
        }


        private string GetAcceptHeader()
        {
            // Returns the MIME type matching Format, and an empty string for any other format
            // value.
            if (Format == Global.DataFormat.Xml)
            {
                return "application/xml";
            }
            else if (Format == Global.DataFormat.Json)
            {
                return "application/json";
            }
            else
            {
                return "";
            }
        }

        public async Task<bool> CheckForInternetAcceablility()
        {
            try
            {
                var requestTime = DateTime.Now;
                httpMethod = HttpMethod.Get;

                // The client has a 10-second timeout and replaces the static client like the other
                // calls do.
                var client = GetHttpClient();
                {
                    var proxy = new ServiceProxy<string>("GetIsTrainingAddedPerson");
                    proxy.Format = Global.DataFormat.Json;
                    proxy.AddRequestParameter(0);
                    proxy.AddRequestParameter(0);

                    // The request goes to this instance's own address, built from its ApiMethod,
                    // parameters and Format with httpMethod set to Get.
                    var response = await client.GetAsync(GetUri()).ConfigureAwait(false);

                    var respTime = DateTime.Now - requestTime;
                    ResponseTime = respTime.TotalSeconds;
                    // Any HTTP response counts as reachable, whatever its status. Only an
                    // exception, such as a failed connection or the 10-second timeout, gives
                    // false.
                    if (response != null)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

        }
    }
}
