namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    using System = global::System;

    /// <summary>
    /// Client for the xServer JSON API. Every operation is a POST of one request object to
    /// {BaseUrl}/services/rs/{Service}/{operation} that answers with one response object; the
    /// asynchronous operations (start...) answer with a Job that is then watched, stopped, fetched
    /// and deleted at the service that started it.
    /// </summary>
    public class XServerClient
    {
        private string _baseUrl = "";
        private System.Net.Http.HttpClient _httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings;

        // The job operations (watch, stop, fetch, delete) are answered by the service that started
        // the job, so each started job id is kept with its service.
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _jobServices =
            new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        public XServerClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
        }

        private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.ContractResolver = new ContractResolver();
            UpdateJsonSerializerSettings(settings);
            return settings;
        }

        public string BaseUrl
        {
            get { return _baseUrl; }
            set { _baseUrl = value; }
        }

        protected Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings
        {
            get { return _settings.Value; }
        }

        public bool ReadResponseAsString { get; set; }

        protected virtual void UpdateJsonSerializerSettings(Newtonsoft.Json.JsonSerializerSettings settings)
        {
        }

        /// <summary>Called before each request is sent.</summary>
        protected virtual void InternalPrepareRequest(System.Net.Http.HttpClient client, System.Net.Http.HttpRequestMessage request, string url)
        {
        }

        /// <summary>Called for each response before it is read.</summary>
        protected virtual void InternalProcessResponse(System.Net.Http.HttpClient client, System.Net.Http.HttpResponseMessage response)
        {
        }

        #region XDima

        public System.Threading.Tasks.Task<Job> StartCreateDistanceMatrixAsync(CreateDistanceMatrixRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return StartJobAsync("XDima", "startCreateDistanceMatrix", body, cancellationToken);
        }

        public System.Threading.Tasks.Task<DistanceMatrixResponse> FetchDistanceMatrixResponseAsync(JobRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<DistanceMatrixResponse>("XDima", "fetchDistanceMatrixResponse", body, cancellationToken);
        }

        public System.Threading.Tasks.Task<DistanceMatrixResponse> DeleteDistanceMatrixAsync(DeleteDistanceMatrixRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<DistanceMatrixResponse>("XDima", "deleteDistanceMatrix", body, cancellationToken);
        }

        #endregion

        #region XCluster

        public System.Threading.Tasks.Task<Job> StartPlanVisitsAsync(PlanVisitsRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return StartJobAsync("XCluster", "startPlanVisits", body, cancellationToken);
        }

        public System.Threading.Tasks.Task<VisitsResponse> FetchVisitsResponseAsync(JobRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<VisitsResponse>("XCluster", "fetchVisitsResponse", body, cancellationToken);
        }

        #endregion

        #region XTour

        public System.Threading.Tasks.Task<Job> StartPlanToursAsync(PlanToursRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return StartJobAsync("XTour", "startPlanTours", body, cancellationToken);
        }

        public System.Threading.Tasks.Task<ToursResponse> FetchToursResponseAsync(JobRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<ToursResponse>("XTour", "fetchToursResponse", body, cancellationToken);
        }

        #endregion

        #region XRoute

        public System.Threading.Tasks.Task<RouteResponse> CalculateRouteAsync(RouteRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<RouteResponse>("XRoute", "calculateRoute", body, cancellationToken);
        }

        #endregion

        #region XRuntime

        /// <summary>The stored profiles of the server.</summary>
        public System.Threading.Tasks.Task<ProfilesResponse> ProfilesAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<ProfilesResponse>("XRuntime", "getProfiles", new ProfileRequest(), cancellationToken);
        }

        #endregion

        #region Jobs

        public System.Threading.Tasks.Task<Job> WatchJobAsync(WatchRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<Job>(GetJobService(body?.Id), "watchJob", body, cancellationToken);
        }

        public System.Threading.Tasks.Task<Job> StopJobAsync(JobRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return SendAsync<Job>(GetJobService(body?.Id), "stopJob", body, cancellationToken);
        }

        public async System.Threading.Tasks.Task<VoidResponse> DeleteJobAsync(JobRequest body, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var response = await SendAsync<VoidResponse>(GetJobService(body?.Id), "deleteJob", body, cancellationToken).ConfigureAwait(false);
            string service;
            if (body?.Id != null)
                _jobServices.TryRemove(body.Id, out service);
            return response;
        }

        private async System.Threading.Tasks.Task<Job> StartJobAsync(string service, string operation, object body, System.Threading.CancellationToken cancellationToken)
        {
            var job = await SendAsync<Job>(service, operation, body, cancellationToken).ConfigureAwait(false);
            if (job?.Id != null)
                _jobServices[job.Id] = service;
            return job;
        }

        private string GetJobService(string jobId)
        {
            string service;
            if (jobId != null && _jobServices.TryGetValue(jobId, out service))
                return service;
            throw new System.ArgumentException("The job '" + jobId + "' was not started by this client.", "body");
        }

        #endregion

        /// <summary>
        /// Posts the request as JSON and reads the response. A 200 answer is read as TResponse; any
        /// other answer throws ApiException&lt;XServerError&gt; when its body is an xServer error and
        /// ApiException otherwise.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task<TResponse> SendAsync<TResponse>(string service, string operation, object body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder = new System.Text.StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/services/rs/").Append(service).Append('/').Append(operation);

            var client = _httpClient;
            using (var request = new System.Net.Http.HttpRequestMessage())
            {
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                var content = new System.Net.Http.StringContent(json);
                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                request.Content = content;
                request.Method = new System.Net.Http.HttpMethod("POST");
                request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var url = urlBuilder.ToString();
                request.RequestUri = new System.Uri(url, System.UriKind.RelativeOrAbsolute);

                InternalPrepareRequest(client, request, url);

                var response = await client.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    var headers = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item in response.Headers)
                        headers[item.Key] = item.Value;
                    if (response.Content != null && response.Content.Headers != null)
                    {
                        foreach (var item in response.Content.Headers)
                            headers[item.Key] = item.Value;
                    }

                    InternalProcessResponse(client, response);

                    var status = (int)response.StatusCode;
                    var responseText = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (status == 200)
                    {
                        try
                        {
                            return Newtonsoft.Json.JsonConvert.DeserializeObject<TResponse>(responseText, JsonSerializerSettings);
                        }
                        catch (Newtonsoft.Json.JsonException exception)
                        {
                            var message = "Could not deserialize the response body string as " + typeof(TResponse).FullName + ".";
                            throw new ApiException(message, status, responseText, headers, exception);
                        }
                    }

                    XServerError error = null;
                    try
                    {
                        if (!string.IsNullOrEmpty(responseText))
                            error = Newtonsoft.Json.JsonConvert.DeserializeObject<XServerError>(responseText, JsonSerializerSettings);
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                        error = null;
                    }

                    if (error != null && (error.Message != null || error.FaultInfo != null))
                        throw new ApiException<XServerError>("The xServer returned an error (" + status + ").", status, responseText, headers, error, null);

                    throw new ApiException("The HTTP status code of the response was not expected (" + status + ").", status, responseText, headers, null);
                }
                finally
                {
                    response.Dispose();
                }
            }
        }
    }

    /// <summary>An unexpected answer of the server: status code, body text and headers.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class ApiException : System.Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public ApiException(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + ((response == null) ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }

    /// <summary>An error answer of the server, read as TResult.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, TResult result, System.Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }

    #pragma warning restore  // Enable all warnings
}
