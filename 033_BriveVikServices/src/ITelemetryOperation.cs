using System;
using System.Collections.Generic;

namespace BriveVik.Services
{
    /// <summary>
    /// One timed operation; disposing it ends the operation.
    /// </summary>
    public interface ITelemetryOperation : IDisposable
    {
        string ActionName { get; }

        IDictionary<string, string> Properties { get; }

        IDictionary<string, double> Metrics { get; }

        bool Success { get; set; }

        /// <summary>
        /// A successful operation marked this way is not reported.
        /// </summary>
        bool SkipOnSuccess { get; set; }
    }
}
