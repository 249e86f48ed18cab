/*
 * Queries and consumes prepaid transaction credits for the current Pro license through a lazily
 * created LicensingClient, exposed as one shared instance. GetCreditsAvailableAsync caches the
 * remaining count and the tick of the last check for one minute. ConsumeCreditsAsync posts a
 * deduction and refreshes the same cache from the server reply. Both paths reset the cache to zero
 * on failure and translate HTTP errors: a 404 becomes LicenseNotValidException, while other HTTP
 * and cancellation failures become LicenseCommunicationException. Synchronous wrappers block on
 * the async calls.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Services;
using BriveVik.Services.Api.Licenses;
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BriveVik.Easymap.App.Document.Licenses
{
    public class EmProCreditsHelper
    {
        /// <summary>
        /// Created on the first access to Value, so no client is built until the first server call.
        /// </summary>
        Lazy<LicensingClient> Client { get; } = new Lazy<LicensingClient>(() => LicensingClient.Create());

        public string CreditsLicenseKey { get; private set; } = "{00000000-0000-0000-0000-000000000000}";
        public static EmProCreditsHelper Instance { get; private set; } = new EmProCreditsHelper();

        /// <summary>
        /// Used as the feature name when ConsumeCreditsAsync is called without one.
        /// </summary>
        public string DefaultFeature { get; private set; } = "EMODesktopOp";

        #region Credits

        /// <summary>
        /// Last known remaining credits; ConsumeCreditsAsync also reads it as a gate, so a query
        /// must fill it before credits can be consumed.
        /// </summary>
        private volatile int _lastCreditsAvailable;
        /// <summary>
        /// int.MinValue marks that no check has happened yet, which forces the first call to go to
        /// the server.
        /// </summary>
        private volatile int _lastCreditsChecked = int.MinValue;
        /// <summary>
        /// Cache lifetime in milliseconds, compared against differences of Environment.TickCount.
        /// </summary>
        private readonly int _lastCheckTimespan = 60000; // 1min

        private EmProCreditsHelper()
        {
            // empty for the moment
        }

        private string EMLicenseID
        { 
            get
            {
                // Null unless the running application is Pro; a null or empty ID makes the credit
                // query report zero without contacting the server.
                if (!EMApplication.Current.IsPro) return null;
                return EMApplication.Current.License?.LicenseInfo?.ID;
            }
        }

        public async Task<int> GetCreditsAvailableAsync()
        { 
            // Example: checked at tick 1,000,000, a call at 1,030,000 gives a difference of
            // 30,000, below 60,000, and returns the cached value, while a call at 1,070,000
            // queries again. In the default unchecked context the int subtraction wraps, so the
            // difference stays correct across a TickCount overflow.
            if (_lastCreditsChecked != int.MinValue && Environment.TickCount - _lastCreditsChecked < _lastCheckTimespan)
                return _lastCreditsAvailable;

            if (string.IsNullOrEmpty(EMLicenseID))
            {
                // A missing license ID is cached as zero credits for a full minute, the same as a
                // real answer.
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                return _lastCreditsAvailable;
            }
            try
            {
                var data = new LicenseQuotaRequest
                {
                    LicenseID = EMLicenseID,
                    ProductID = CreditsLicenseKey,
                };
                var result = await Client.Value.GetLicenseQuotaAsync(data).ConfigureAwait(false);
                // A null reply counts as zero remaining credits.
                _lastCreditsAvailable = result?.TransactionsRemaining ?? 0;
                _lastCreditsChecked = Environment.TickCount;

                // Telemetry records the license, the product and the remaining count only after a
                // successful reply.
                Telemetry.LogAction("CreditsAvailable", new Dictionary<string, string>
                {
                    { nameof(LicenseQuotaRequest.LicenseID), data.LicenseID },
                    { nameof(LicenseQuotaRequest.ProductID), data.ProductID },
                }, new Dictionary<string, double>
                { 
                    { "TransactionsRemaining", _lastCreditsAvailable }
                });

                return _lastCreditsAvailable;
            }
            catch (HttpClientResponseException nfx)
            {
                // Every failure path caches zero with a fresh timestamp, so the cached answer
                // stays zero for the next minute and ConsumeCreditsAsync refuses to run until a
                // later query succeeds.
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                // A 404 from the service means the license ID is unknown and is reported as an
                // invalid license; any other status keeps the server's reason phrase on the
                // exception.
                if (nfx.ResponseMessage.StatusCode == HttpStatusCode.NotFound)
                    throw new LicenseNotValidException(nfx);
                else
                    throw new LicenseCommunicationException(nfx)
                    {
                        ReasonPhrase = nfx.ResponseMessage.ReasonPhrase
                    };
            }
            catch (HttpRequestException hrex)
            {
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw new LicenseCommunicationException(hrex);
            }
            catch (OperationCanceledException tx)
            {
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw new LicenseCommunicationException(tx);
            }
            catch
            {
                // Any other exception still clears the cache and then propagates unchanged.
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw;
            }
        }

        public async Task<int> GetCreditsAvailableAsync(bool throwExceptions)
        {
            // With throwExceptions true, exceptions from the query pass straight through;
            // otherwise they are traced and reported, and the caller gets zero, the same value a
            // missing license yields.
            if (throwExceptions)
                return await GetCreditsAvailableAsync().ConfigureAwait(false);
            try
            { 
                return await GetCreditsAvailableAsync().ConfigureAwait(false);
            }
            catch (Exception x)
            {
                TraceHelper.TraceAndReportError(x, true, true);
                return 0;
            }
        }

        /// <summary>
        /// Blocks the calling thread on the async query; when throwExceptions is true, failures
        /// arrive wrapped in an AggregateException because of Task.Result.
        /// </summary>
        public int GetCreditsAvailable(bool throwExceptions = false) => GetCreditsAvailableAsync(throwExceptions).Result;

        /// <summary>
        /// Deducts transactions from customers consumable credits quota.
        /// The result contains the transaction quota prepaid for the customers account, 
        /// which reflects the customers available transaction quota.
        /// </summary>
        /// <param name="feature">The application or feature where a transaction has occurred.</param>
        /// <param name="amount">The number of transactions performed.</param>
        public async Task<int> ConsumeCreditsAsync(string feature, int amount = 1)
        {
            // Relies only on the cached count, not on its age: if no successful query has run yet,
            // the count is zero and this throws before any server call.
            if (_lastCreditsAvailable <= 0) throw new LicenseCreditsExhausted();
            try
            {
                var data = new PostLicenseQuotaRequest
                {
                    LicenseID = EMLicenseID,
                    ProductID = CreditsLicenseKey,
                    ApplicationName = feature,
                    TransactionsConsumed = amount
                };
                // The count the server reports after the deduction replaces the cached value and
                // restarts the one-minute cache window; no local subtraction is done.
                var result = await Client.Value.PostLicenseQuotaAsync(data).ConfigureAwait(false);
                _lastCreditsAvailable = result.TransactionsRemaining;
                _lastCreditsChecked = Environment.TickCount;

                Telemetry.LogAction("ConsumeCredits", new Dictionary<string, string>
                { 
                    { nameof(PostLicenseQuotaRequest.LicenseID), data.LicenseID },
                    { nameof(PostLicenseQuotaRequest.ProductID), data.ProductID },
                    { nameof(PostLicenseQuotaRequest.ApplicationName), data.ApplicationName },
                }, new Dictionary<string, double>
                {
                    { nameof(PostLicenseQuotaRequest.TransactionsConsumed), data.TransactionsConsumed },
                    { nameof(LicenseQuotaResponse.TransactionsRemaining), result.TransactionsRemaining },
                });

                return _lastCreditsAvailable;
            }
            catch (HttpClientResponseException nfx)
            {
                // Uses the same error mapping as the query path and zeroes the cache, so a failed
                // deduction blocks further consumption until a new query succeeds.
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                if (nfx.ResponseMessage.StatusCode == HttpStatusCode.NotFound)
                    throw new LicenseNotValidException(nfx);
                else
                    throw new LicenseCommunicationException(nfx)
                    {
                        ReasonPhrase = nfx.ResponseMessage.ReasonPhrase
                    };
            }
            catch (HttpRequestException hrex)
            {
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw new LicenseCommunicationException(hrex);
            }
            catch (OperationCanceledException tx)
            {
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw new LicenseCommunicationException(tx);
            }
            catch
            {
                _lastCreditsAvailable = 0;
                _lastCreditsChecked = Environment.TickCount;
                throw;
            }
        }

        /// <summary>
        /// Blocking wrapper; exceptions surface wrapped in an AggregateException.
        /// </summary>
        public int ConsumeCredits(string feature, int amount) => ConsumeCreditsAsync(feature, amount).Result;

        /// <summary>
        /// Charges the credits against DefaultFeature.
        /// </summary>
        public async Task<int> ConsumeCreditsAsync(int amount = 1)
        {
            return await ConsumeCreditsAsync(DefaultFeature, amount).ConfigureAwait(false);
        }

        #endregion
    }
}
