/*
 * Declares the sink that Telemetry forwards events, exceptions, page views and timed operations
 * to, each with separate string properties and numeric metrics. StartOperation hands back an
 * ITelemetryOperation that ends when disposed, and SendTelemetry carries no data of its own.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Services
{
    /// <summary>
    /// Receives what <see cref="Telemetry"/> records; the application registers one through
    /// <see cref="Telemetry.Handler"/>.
    /// </summary>
    public interface ITelemetryHandler
    {
        void SendTelemetry();

        void TrackEvent(string eventName, IDictionary<string, string> properties, IDictionary<string, double> metrics);

        void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics, double value);

        void TrackException(Exception ex, IDictionary<string, string> properties, IDictionary<string, double> metrics, bool unhandled);

        void TrackPageView(string pageName, IDictionary<string, string> properties, IDictionary<string, double> metrics, TimeSpan duration);

        ITelemetryOperation StartOperation(string name);
    }
}
