/*
 * Builds HTTP clients for XServer calls that carry a bearer token and refresh it before each
 * request. It also copies a route profile onto a request and finds the start of the week for a
 * date. CreateXServerClient makes an HttpClient that accepts JSON and has a token, wraps it in a
 * ToursXServerClient for the configured base URL, and hooks OnPrepareRequestClient so
 * UpdateXServerToken runs again on each request client. UpdateXServerToken keeps the current
 * header only if it is a readable JWT bearer token. Otherwise it asks the ITokenProvider in the
 * service provider for a new fifteen-minute token.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using CYRINO.Easymap.Tours.Internal;
using CYRINO.Easymap.Tours.Properties;
using CYRINO.XServer.Client;
using BriveVik.Common.Web;

namespace CYRINO.Easymap.Tours
{
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    internal static class ExtensionMethods
    {
        /////////////////////////////////////////////////////////////////////////
        public static void InitializeRequestDefaults(this RequestBase request, TourDataRow filterRow)
        {
            // A null or empty profile leaves the request's existing StoredProfile unchanged.
            if (!string.IsNullOrEmpty(filterRow.RouteProfile))
            {
                request.StoredProfile = filterRow.RouteProfile;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public static XServerClient CreateXServerClient(this IServiceProvider doc)
        {
            var httpClient = CreateXServerHttpClient(doc);
            var client = new ToursXServerClient(Properties.Settings.Default.BaseUrl, httpClient);
            // The delegate captures doc, so each request client is checked and re-tokened before
            // use. Without it, the token set at creation would eventually expire on a long-lived
            // client.
            client.OnPrepareRequestClient = delegate (HttpClient requestClient)
            {
                UpdateXServerToken(requestClient, doc);
            };
            return client;
        }

        /////////////////////////////////////////////////////////////////////////
        private static HttpClient CreateXServerHttpClient(this IServiceProvider doc)
        {
            var httpClient = RequestHelper.CreateDefaultHttpClient();

            // Clearing first drops any Accept values the default client came with, so only JSON is
            // advertised.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("utf-8"));

            UpdateXServerToken(httpClient, doc);
            return httpClient;
        }

        /////////////////////////////////////////////////////////////////////////
        private static void UpdateXServerToken(this HttpClient client, IServiceProvider doc)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            var authentication = client.DefaultRequestHeaders.Authorization;
            // A missing header, a non-Bearer scheme or an unreadable token all fall through to
            // fetching a new token.
            if (authentication != null && authentication.Scheme == "Bearer")
            {
                var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                if (handler.CanReadToken(authentication.Parameter))
                {
                    var token = handler.ReadJwtToken(authentication.Parameter);
                    // ValidTo is in UTC and is compared with UtcNow plus a five-minute margin. A
                    // token expiring in 6 minutes is kept, while one expiring in 4 minutes is
                    // replaced.
                    if (token.ValidTo > DateTime.UtcNow.AddMinutes(5))
                    {
                        return;
                    }
                }
            }
            // Asking for fifteen minutes against the five-minute margin means a fresh token is
            // reused for about ten minutes before it is refreshed.
            var bearerToken = GetToken(doc, TimeSpan.FromMinutes(15));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
        }

        /////////////////////////////////////////////////////////////////////////
        private static string GetToken(IServiceProvider serviceProvider, TimeSpan? valid)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            // A null lifetime becomes one hour; the call in this class always passes fifteen
            // minutes.
            if (valid == null)
            {
                valid = TimeSpan.FromHours(1);
            }
            var tokenProvider = serviceProvider.GetRequiredService<ITokenProvider>();
            // Trailing slashes are trimmed, so the same URL string reaches the provider whether
            // BaseUrl is configured with or without one.
            var token = tokenProvider.GetToken(Properties.Settings.Default.BaseUrl.TrimEnd('/'), valid);
            return token;
        }

        /////////////////////////////////////////////////////////////////////////
        public static DateTime GetFirstDayOfWeek(this DateTime dt)
        {
            var firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // DayOfWeek runs from Sunday=0 to Saturday=6. With Monday as the first day and dt a
            // Sunday, diff is 0-1=-1, which becomes 6, so the result is the Monday six days
            // earlier. The time of day is kept.
            int diff = dt.DayOfWeek - firstDayOfWeek;
            if (diff < 0)
                diff += 7;
            var startOfWeek = dt.AddDays(-1 * diff);
            return startOfWeek;
        }
    }
}
