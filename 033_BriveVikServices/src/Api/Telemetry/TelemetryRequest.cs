/*
 * Telemetry payload naming the application, its version and an ID string, plus a list of actions.
 */
namespace BriveVik.Services.Api.Telemetry
{
    using System;
    using System.Collections.Generic;

    public class TelemetryRequest
    {
        public TelemetryRequest()
        {
            // Starts with an empty list, so callers can add actions without a null check.
            Actions = new List<TelemetryAction>();
        }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public string Guid { get; set; }

        public List<TelemetryAction> Actions { get; set; }
    }
}
