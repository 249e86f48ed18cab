/*
 * Sends telemetry to a server: the base URL comes from settings or the caller, and each send posts
 * the request to that URL with the telemetry route appended.
 */
namespace BriveVik.Services.Api.Telemetry
{
    using System;
    using System.Threading.Tasks;
    using BriveVik.Services.Properties;
    using BriveVik.Services.Web;

    public class TelemetryClient
    {
        public TelemetryClient()
            : this(Settings.Default.ServerUrl)
        {
        }

        public TelemetryClient(string baseUrl)
        {
            // Rejects a null or empty URL at construction; the setter is private, so BaseUrl is
            // never empty when a send runs.
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentNullException();
            }

            BaseUrl = baseUrl;
        }

        private string BaseUrl { get; set; }

        public Task SendTelemetryAsync(TelemetryRequest telemetry)
        {
            if (telemetry == null)
            {
                throw new ArgumentNullException();
            }

            // The two strings are joined as they are, with no separator added between base and
            // route.
            return WebClientHelper.PostAsync<TelemetryRequest>(BaseUrl + Resources.TelemetryRoute, telemetry);
        }
    }
}
