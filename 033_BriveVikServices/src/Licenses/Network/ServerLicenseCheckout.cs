/*
 * Holds one seat of a multi-user licence on the licence server through a LicensingClient.
 * Initialize sends the licence ID, product ID, family and user name, and turns a refused request
 * or a network failure into a LicenseCheckoutException. It then keeps the returned ticket and
 * starts a timer that renews it. Update may run on a timer thread while the owner calls Dispose,
 * so both work from a local copy of _Ticket. Dispose stops the timer, checks the ticket back in
 * and then disposes the base.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using BriveVik.Services.Api.Licenses;
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Model;
using BriveVik.Services.Properties;
using BriveVik.Services.Web;

namespace BriveVik.Services.Licenses.Network
{
    /// <summary>
    /// Holds one seat of a multi-user licence on the licence server: checked out on
    /// construction, renewed every LicenseCheckoutUpdateInterval (settings), checked in on
    /// Dispose.
    /// </summary>
    internal sealed class ServerLicenseCheckout : LicenseCheckout
    {
        /// <summary>
        /// Created in Initialize and used afterwards only while a ticket is held, so a non-empty
        /// _Ticket means the client is set.
        /// </summary>
        private LicensingClient _Client;
        /// <summary>
        /// The server's handle for the seat; null before checkout succeeds and after Dispose, which
        /// makes Update and a repeated checkin do nothing.
        /// </summary>
        private string _Ticket;
        /// <summary>
        /// Stays null when the configured interval is zero or negative; the seat is then never
        /// renewed automatically.
        /// </summary>
        private Timer _UpdateTimer;

        internal ServerLicenseCheckout(LicenseItem licenseItem, LicenseCheckoutArgs args)
            : base(licenseItem, args)
        {
        }

        /// <summary>
        /// Runs during base construction, so a refused checkout makes the constructor throw.
        /// </summary>
        protected override void Initialize()
        {
            _Client = LicensingClient.Create();

            var request = new LicenseCheckoutRequest
            {
                LicenseID = LicenseItem.License?.LicenseInfo?.ID,
                ProductID = LicenseItem.ID,
                FamilyID = LicenseItem.Family,
                Username = Args.Username,
            };

            LicenseCheckoutResponse response;
            try
            {
                // GetAwaiter().GetResult() rethrows the original exception instead of an
                // AggregateException, so the filter below sees the HTTP exception types directly.
                response = _Client.CheckoutAsync(request).GetAwaiter().GetResult();
            }
            catch (Exception ex) when (ex is HttpClientResponseException || ex is HttpRequestException || ex is OperationCanceledException)
            {
                // Only these three kinds become communication errors; any other exception leaves
                // the constructor unchanged.
                throw CommunicationError(ex);
            }

            // A null response, Success false or a missing ticket all count as a refusal; with a
            // null response the exception reports zero seats and no user names.
            if (response == null || !response.Success || string.IsNullOrEmpty(response.Ticket))
            {
                throw new LicenseCheckoutException(response?.NumLicensesAvailable ?? 0, response?.NumLicensesUsed ?? 0, response?.Usernames ?? new string[0])
                {
                    ReasonPhrase = response?.ErrorMessage,
                };
            }

            // The ticket is stored before the timer starts, so the first tick already finds it.
            _Ticket = response.Ticket;
            NumUsed = response.NumLicensesUsed;

            // With an interval of 5 minutes, the first renewal comes 5 minutes after checkout and
            // then one every 5 minutes.
            TimeSpan interval = Settings.Default.LicenseCheckoutUpdateInterval;
            if (interval > TimeSpan.Zero)
            {
                // The callback runs on a thread-pool thread, where an escaping exception would end
                // the process, so it goes through UpdateSafe.
                _UpdateTimer = new Timer(_ => UpdateSafe(), null, interval, interval);
            }

            Trace.TraceInformation("License checked out: '" + LicenseItem?.Family + "' (server)");
        }

        /// <summary>
        /// Renews the checkout so the server keeps the seat.
        /// </summary>
        public override void Update()
        {
            // A local copy keeps the ticket sent in this call stable even if Dispose clears the
            // field meanwhile.
            string ticket = _Ticket;
            if (string.IsNullOrEmpty(ticket))
            {
                return;
            }

            LicenseCheckoutResponse response;
            try
            {
                response = _Client.UpdateCheckoutAsync(new LicenseUpdateCheckoutRequest { Ticket = ticket }).GetAwaiter().GetResult();
            }
            catch (Exception ex) when (ex is HttpClientResponseException || ex is HttpRequestException || ex is OperationCanceledException)
            {
                throw CommunicationError(ex);
            }

            // A null response is accepted without error and leaves NumUsed as it was; only an
            // explicit failure throws.
            if (response != null && !response.Success)
            {
                throw new LicenseCheckoutException(response.NumLicensesAvailable, response.NumLicensesUsed, response.Usernames ?? new string[0])
                {
                    ReasonPhrase = response.ErrorMessage,
                };
            }

            if (response != null)
            {
                NumUsed = response.NumLicensesUsed;
            }
        }

        /// <summary>
        /// Timer entry point: a failed renewal is only traced, and the checkout object stays in
        /// use.
        /// </summary>
        private void UpdateSafe()
        {
            try
            {
                Update();
            }
            catch (Exception ex)
            {
                Trace.TraceError("License checkout update failed: " + ex);
            }
        }

        public override void Dispose()
        {
            // Stops further scheduled renewals before the seat is given back.
            _UpdateTimer?.Dispose();
            _UpdateTimer = null;

            string ticket = _Ticket;
            // Clearing the field first makes a second Dispose skip the checkin and makes any later
            // Update return at once.
            _Ticket = null;
            if (!string.IsNullOrEmpty(ticket))
            {
                // A failed checkin is only traced, so Dispose does not throw because of the
                // server.
                try
                {
                    _Client.CheckinAsync(new LicenseCheckinRequest { Ticket = ticket }).GetAwaiter().GetResult();
                    Trace.TraceInformation("License checked in: '" + LicenseItem?.Family + "' (server)");
                }
                catch (Exception ex)
                {
                    Trace.TraceError("License checkin failed: " + ex);
                }
            }

            // Runs even when the checkin failed.
            base.Dispose();
        }

        /// <summary>
        /// Callers can tell a network failure (IsCommunicationException) from a refused seat;
        /// ReasonPhrase is set only for an HttpClientResponseException and is null for the other
        /// kinds.
        /// </summary>
        private static LicenseCheckoutException CommunicationError(Exception ex)
        {
            return new LicenseCheckoutException(Resources.ErrLicenseCheckoutCom, ex)
            {
                IsCommunicationException = true,
                ReasonPhrase = (ex as HttpClientResponseException)?.ResponseMessage?.ReasonPhrase,
            };
        }
    }
}
