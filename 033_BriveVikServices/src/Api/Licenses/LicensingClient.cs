/*
 * Each instance wraps one HttpClientHelper and maps every licence operation to an XML POST of its
 * request type, returning the typed answer as a task. Each method rejects a null request before
 * any network call. It then builds its route from the resource LicenseRoute plus one of the suffix
 * constants. The calls need no order among themselves, and the instance keeps no state of its own
 * besides the helper.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System;
    using System.Threading.Tasks;
    using BriveVik.Services.Properties;
    using BriveVik.Services.Web;

    /// <summary>
    /// Client of the licence API below the setting ServerUrl; all calls are XML posts:
    /// "license" (LicenseRequest, answers the signed licence document as text),
    /// "license/quota" (LicenseQuotaRequest), "license/quota/consume" (PostLicenseQuotaRequest),
    /// "license/checkout" (LicenseCheckoutRequest), "license/checkout/update"
    /// (LicenseUpdateCheckoutRequest) and "license/checkin" (LicenseCheckinRequest). A failure
    /// status throws <see cref="HttpClientResponseException"/>.
    /// </summary>
    public class LicensingClient
    {
        /// <summary>
        /// Suffixes appended to Resources.LicenseRoute, so each begins with a slash; the quota and
        /// checkout pairs share a stem, as in LicenseRoute + "/quota/consume".
        /// </summary>
        private const string QuotaRoute = "/quota";
        private const string ConsumeQuotaRoute = "/quota/consume";
        private const string CheckoutRoute = "/checkout";
        private const string UpdateCheckoutRoute = "/checkout/update";
        private const string CheckinRoute = "/checkin";

        /// <summary>
        /// Created once in the constructor and shared by every call of this instance; its
        /// BaseAddress is the only setup it gets here.
        /// </summary>
        private readonly HttpClientHelper Client;

        /// <summary>
        /// A client for the licence server of the settings (ServerUrl).
        /// </summary>
        public static LicensingClient Create()
        {
            // Reads the setting on each call, so a changed ServerUrl reaches the next client
            // created; an empty value fails in the constructor.
            return new LicensingClient(Settings.Default.ServerUrl);
        }

        public LicensingClient(string baseUrl)
        {
            // Empty is rejected like null, both as ArgumentNullException; a non-empty text that is
            // no absolute URI fails instead in the Uri constructor with UriFormatException.
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentNullException(nameof(baseUrl));
            }

            Client = new HttpClientHelper();
            Client.BaseAddress = new Uri(baseUrl);
        }

        public Task<string> GetLicenseAsync(LicenseRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // The answer is taken as plain text, not parsed into a response type, so the caller
            // receives the signed document unchanged.
            return Client.PostAsync<LicenseRequest, string>(Resources.LicenseRoute, request, null, null);
        }

        public Task<LicenseQuotaResponse> GetLicenseQuotaAsync(LicenseQuotaRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            return Client.PostAsync<LicenseQuotaRequest, LicenseQuotaResponse>(Resources.LicenseRoute + QuotaRoute, request, null, null);
        }

        /// <summary>
        /// Books consumed transactions; the answer holds the quota left.
        /// </summary>
        public Task<LicenseQuotaResponse> PostLicenseQuotaAsync(PostLicenseQuotaRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            return Client.PostAsync<PostLicenseQuotaRequest, LicenseQuotaResponse>(Resources.LicenseRoute + ConsumeQuotaRoute, request, null, null);
        }

        public Task<LicenseCheckoutResponse> CheckoutAsync(LicenseCheckoutRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            return Client.PostAsync<LicenseCheckoutRequest, LicenseCheckoutResponse>(Resources.LicenseRoute + CheckoutRoute, request, null, null);
        }

        public Task<LicenseCheckoutResponse> UpdateCheckoutAsync(LicenseUpdateCheckoutRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            return Client.PostAsync<LicenseUpdateCheckoutRequest, LicenseCheckoutResponse>(Resources.LicenseRoute + UpdateCheckoutRoute, request, null, null);
        }

        public Task CheckinAsync(LicenseCheckinRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // The text answer is dropped by returning the task as a plain Task; a failure status
            // still faults it.
            return Client.PostAsync<LicenseCheckinRequest, string>(Resources.LicenseRoute + CheckinRoute, request, null, null);
        }
    }
}
