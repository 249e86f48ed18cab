/*
 * Records one named telemetry action with its count and date.
 */
namespace BriveVik.Services.Api.Telemetry
{
    using System;

    public class TelemetryAction
    {
        public string Name { get; set; }

        public int Count { get; set; }

        public DateTime Date { get; set; }
    }
}
