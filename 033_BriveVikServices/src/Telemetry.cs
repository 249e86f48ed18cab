using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Services
{
    /// <summary>
    /// The program's telemetry front: actions, operations and exceptions go to the registered
    /// <see cref="Handler"/>. Without a handler nothing is recorded or sent; operations then only
    /// collect their properties locally. Telemetry never throws into its callers.
    /// </summary>
    public static class Telemetry
    {
        /// <summary>
        /// The handler that sends; null (the default) switches telemetry off.
        /// </summary>
        public static Lazy<ITelemetryHandler> Handler { get; set; }

        /// <summary>
        /// Handlers send plain (unhashed) user data and skip batching in debug mode.
        /// </summary>
        public static bool DebugMode { get; set; }

        /// <summary>
        /// The operation started last; disposing an operation clears it.
        /// </summary>
        public static ITelemetryOperation CurrentOperation { get; set; }

        /// <summary>
        /// Asked by <see cref="ExceptionsEnabled"/>; null means exceptions are not reported.
        /// </summary>
        public static Func<bool> ExceptionsEnabledHandler { get; set; }

        public static bool ExceptionsEnabled
        {
            get
            {
                try
                {
                    return ExceptionsEnabledHandler?.Invoke() ?? false;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Telemetry.ExceptionsEnabled: " + ex);
                    return false;
                }
            }
        }

        private static ITelemetryHandler GetHandler()
        {
            try
            {
                return Handler?.Value;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Telemetry.Handler: " + ex);
                return null;
            }
        }

        public static void LogAction(string name, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            var handler = GetHandler();
            if (handler == null)
                return;

            try
            {
                handler.TrackEvent(name, properties, metrics);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Telemetry.LogAction: " + ex);
            }
        }

        /// <summary>
        /// Never returns null, so callers can fill Properties and Metrics right away.
        /// </summary>
        public static ITelemetryOperation StartOperation(string name)
        {
            ITelemetryOperation operation = null;
            var handler = GetHandler();
            if (handler != null)
            {
                try
                {
                    operation = handler.StartOperation(name);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Telemetry.StartOperation: " + ex);
                }
            }

            operation = operation ?? new LocalTelemetryOperation(name);
            CurrentOperation = operation;
            return operation;
        }

        /// <summary>
        /// Hands what the handler has collected on; with send the handler transmits it now
        /// instead of waiting for its next batch. Without a handler nothing happens.
        /// </summary>
        public static void SaveTelemetry(bool send)
        {
            var handler = GetHandler();
            if (handler == null || !send)
                return;

            try
            {
                handler.SendTelemetry();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Telemetry.SaveTelemetry: " + ex);
            }
        }

        /// <summary>
        /// Reports an exception when <see cref="ExceptionsEnabled"/> allows it.
        /// </summary>
        public static void LogException(ExceptionInfo info)
        {
            if (info == null || !ExceptionsEnabled)
                return;

            var handler = GetHandler();
            if (handler == null)
                return;

            try
            {
                var properties = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(info.ErrorMessage))
                    properties["ErrorMessage"] = info.ErrorMessage;
                if (!string.IsNullOrEmpty(info.Text))
                    properties["Text"] = info.Text;
                if (!string.IsNullOrEmpty(info.ExceptionStackTrace))
                    properties["ExceptionStackTrace"] = info.ExceptionStackTrace;

                var exception = info.Exception ?? new Exception(info.Text ?? info.ErrorMessage);
                handler.TrackException(exception, properties, null, false);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Telemetry.LogException: " + ex);
            }
        }

        /// <summary>
        /// What is known about one reported error.
        /// </summary>
        public class ExceptionInfo
        {
            public Exception Exception { get; set; }

            public string ErrorMessage { get; set; }

            public string ExceptionStackTrace { get; set; }

            public string Text { get; set; }
        }

        /// <summary>
        /// The operation handed out when no handler is registered; it records nothing.
        /// </summary>
        private sealed class LocalTelemetryOperation : ITelemetryOperation
        {
            public LocalTelemetryOperation(string name)
            {
                ActionName = name;
            }

            public string ActionName { get; }

            public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

            public IDictionary<string, double> Metrics { get; } = new Dictionary<string, double>();

            public bool Success { get; set; } = true;

            public bool SkipOnSuccess { get; set; }

            public void Dispose()
            {
                if (ReferenceEquals(CurrentOperation, this))
                    CurrentOperation = null;
            }
        }
    }
}
