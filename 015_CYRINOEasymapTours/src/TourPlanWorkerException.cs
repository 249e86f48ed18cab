using System;
using CYRINO.XServer.Client;
using CYRINO.Easymap.Tours.Properties;

namespace CYRINO.Easymap.Tours {
    /// <summary>
    /// Exception, die beim Planen von Touren auftreten kann
    /// </summary>
    public class TourPlanWorkerException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="TourPlanWorkerException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="innerException">Object representing the innerException</param>
        public TourPlanWorkerException(XServerError error, Exception innerException) : base(error?.Message ?? Resources.ErrUnknown, innerException) {
            // Message falls back to a resource text when error or its message is null, so the
            // constructor accepts a null error.
            XServerError = error;
            if (error?.FaultInfo?.Hint != null) {
                // The server hint, when present, travels in Data under the key "Hint" so handlers
                // can show it without knowing XServerError.
                Data.Add("Hint", error.FaultInfo.Hint);
            }
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public XServerError XServerError { get; private set; }
    }
}
