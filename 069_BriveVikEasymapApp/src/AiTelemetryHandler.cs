/*
 * Sends the app's usage, error and page-view data to Application Insights through one
 * TelemetryClient, built in the constructor with device, culture, screen and runtime details as
 * global properties on every item. StartOperation wraps each request operation in a nested class
 * that counts it as a metric, maps Success to a response code and can mark it with a "__skip"
 * property. Disposing that wrapper ends the request. Every item then passes AiTelemetryProcessor,
 * which withholds successful marked requests and other marked items. A static BooleanSwitch gates
 * diagnostic tracing, and Current holds the most recently built handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Services;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.ApplicationInsights.Extensibility.W3C;
using Microsoft.Win32;

namespace BriveVik.Easymap.App {
    public static class AiTelemetryExtensionMethods {
        /// <summary>
        /// Reads Telemetry.Handler instead of the receiver, which forces the lazy handler to be
        /// created, and does nothing when the handler is of another type.
        /// </summary>
        public static void SetGlobalProperty(this Lazy<ITelemetryHandler> handler, string name, string value) {
            if(Telemetry.Handler != null && Telemetry.Handler.Value is AiTelemetryHandler) {
                AiTelemetryHandler aiTelemetryHandler = (AiTelemetryHandler)Telemetry.Handler.Value;
                aiTelemetryHandler.SetGlobalProperty(name, value);
            }
        }
    }

    internal class AiTelemetryHandler : ITelemetryHandler, IDisposable {
        private class AiTelemetryOperation : ITelemetryOperation, IDisposable {
            public IOperationHolder<RequestTelemetry> Operation;

            internal AiTelemetryOperation(IOperationHolder<RequestTelemetry> operation) {
                Operation = operation;
                // Counts the operation as a metric keyed by its own name, so an operation named
                // Save carries Metrics["Save"] = 1.
                Operation.Telemetry.Metrics.Add(Operation.Telemetry.Name, 1.0);
            }

            public string ActionName => Operation.Telemetry.Name;

            public IDictionary<string, string> Properties => Operation.Telemetry.Properties;

            public IDictionary<string, double> Metrics => Operation.Telemetry.Metrics;

            public bool Success {
                get {
                    // A request whose Success was never set counts as successful.
                    bool? success = Operation.Telemetry.Success;
                    return success.GetValueOrDefault(true);
                }
                set {
                    Operation.Telemetry.Success = value;
                    // Success true gives response code "200" and false gives "500".
                    Operation.Telemetry.ResponseCode = (value ? "200" : "500");
                }
            }

            public bool SkipOnSuccess {
                get {
                    string value;
                    // Only the key's presence matters; the stored text is "True".
                    return Operation.Telemetry.Properties.TryGetValue("__skip", out value);
                }
                set {
                    if(value) {
                        Operation.Telemetry.Properties["__skip"] = true.ToString();
                    }
                    else {
                        Operation.Telemetry.Properties.Remove("__skip");
                    }
                }
            }

            public void Dispose() {
                if(AiTelemetrySwitch.Enabled) {
                    string arg = ActionName;
                    arg = $"Operation end: Success={Success}, {arg}";
                    Trace.TraceInformation(arg);
                }
                // Disposing the holder ends the operation and tracks the request, which then runs
                // through AiTelemetryProcessor. CurrentOperation is cleared afterwards either way.
                Operation?.Dispose();
                Telemetry.CurrentOperation = null;
            }
        }

        private const string ConnectionString = "InstrumentationKey=<instrumentation-key>;IngestionEndpoint=https://westeurope-5.in.applicationinsights.azure.com/;LiveEndpoint=https://westeurope.livediagnostics.monitor.azure.com/";

        public static BooleanSwitch AiTelemetrySwitch { get; private set; }

        static AiTelemetryHandler() {
            // The default value "0" leaves the switch off unless application configuration turns
            // it on.
            AiTelemetrySwitch = new BooleanSwitch("BriveVik.Easymap.App.AiTelemetryHandler", "", "0");
        }

        public AiTelemetryHandler() {
            var config = TelemetryConfiguration.CreateDefault();
            config.ConnectionString = ConnectionString;
            config.TelemetryChannel.DeveloperMode = Telemetry.DebugMode;
            // Every item from this client is routed through AiTelemetryProcessor first. Build
            // makes the chain take effect before the client is created from this configuration.
            config.TelemetryProcessorChainBuilder.Use(n => new AiTelemetryProcessor(n));
            config.TelemetryProcessorChainBuilder.Build();
            Client = new TelemetryClient(config);

            Client.Context.Component.Version = EMApplication.AppVersion.ToString();
            // Set session data:
            string instanceName = null;
            // If reading the machine name throws, instanceName stays null.
            try {
                instanceName = Environment.MachineName;
            }
            catch {
            }
            // Hash it not to store any machine name and get compat with AI
            if(!CommandLineParams.Default.ContainsFlag("ltwmsstart")) {
                // With the ltwmsstart flag, RoleInstance is not set here. Otherwise it is null in
                // debug mode or when no name was read, and in all other cases it is the name's
                // hash as uppercase hex.
                Client.Context.Cloud.RoleInstance = Telemetry.DebugMode || instanceName == null ? null : instanceName.GetHashCode().ToString("X");
            }

            Client.Context.Device.Id = EMApplication.ProductNameAndVersion;
            Client.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            Client.Context.Device.Type = "PC";
            // These keys are added once on a fresh context. Later changes go through
            // SetGlobalProperty.
            Client.Context.GlobalProperties.Add("Language", Thread.CurrentThread.CurrentUICulture.Name);
            Client.Context.GlobalProperties.Add("Culture", Thread.CurrentThread.CurrentCulture.Name);

            var primarySize = SystemInformation.PrimaryMonitorSize;
            Client.Context.GlobalProperties.Add("ScreenResolution", primarySize.ToString());
            Client.Context.GlobalProperties.Add("Environment", BriveVik.Easymap.App.Dialogs.AppInfo.SessionEnvironmentHelper.GetSessionEnvironment().ToString());
            Client.Context.GlobalProperties.Add("Monitors", SystemInformation.MonitorCount.ToString());
            Client.Context.GlobalProperties.Add("64-Bit-OS", Environment.Is64BitOperatingSystem.ToString());
            Client.Context.GlobalProperties.Add("64-Bit-Process", Environment.Is64BitProcess.ToString());
            try {
                // If the key is missing, ndpKey is null, the exception is swallowed and Framework
                // is not set. With Environment.Version 4.0.30319 and Release 528040 the property
                // would read "4.0.30319.528040".
                using(var ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", false)) {
                    var value = ndpKey.GetValue("Release");
                    Client.Context.GlobalProperties.Add("Framework", $"{Environment.Version}.{value}");
                }
            }
            catch {
            }

            // The property is only present when high contrast is on.
            if(SystemInformation.HighContrast) {
                Client.Context.GlobalProperties.Add("HighContrast", "true");
            }

            var username = Environment.UserDomainName + "\\" + Environment.UserName;
            // Debug mode sends the plain domain and user name. Otherwise it sends a lowercase hex
            // hash.
            Client.Context.User.Id = Telemetry.DebugMode ? username : username.GetHashCode().ToString("x");
            // Each constructed handler gets a new session id.
            Client.Context.Session.Id = Guid.NewGuid().GetHashCode().ToString("x");

            if(!AiTelemetrySwitch.Enabled) {
                // Silences the library's own debug-output tracing unless the switch is on.
                TelemetryDebugWriter.IsTracingDisabled = true;
            }

            // Any later construction replaces Current, so the most recently built handler wins.
            Current = this;
        }

        public void SetGlobalProperty(string name, string value) {
            // The indexer replaces an existing key, such as Language set in the constructor, where
            // Add would throw.
            Client.Context.GlobalProperties[name] = value;
        }

        internal static AiTelemetryHandler Current { get; private set; }
        internal TelemetryClient Client { get; set; }

        public void SendTelemetry() {
            Client.Flush();
        }

        public void TrackEvent(string eventName, IDictionary<string, string> properties, IDictionary<string, double> metrics) {
            Client.TrackEvent(eventName, properties, metrics);
        }

        public void TrackException(Exception ex, IDictionary<string, string> properties, IDictionary<string, double> metrics, bool unhandled) {
            var exceptionTelemetry = new ExceptionTelemetry(ex);

            // Null property or metric dictionaries are simply skipped.
            if(properties != null) {
                foreach(var prop in properties) {
                    exceptionTelemetry.Properties[prop.Key] = prop.Value;
                }
            }

            if(metrics != null) {
                foreach(var metric in metrics) {
                    exceptionTelemetry.Metrics[metric.Key] = metric.Value;
                }
            }

            // Unhandled exceptions are raised to Critical and tagged with HandledAt.
            if(unhandled) {
                exceptionTelemetry.SeverityLevel = SeverityLevel.Critical;
                exceptionTelemetry.Properties.Add("HandledAt", "Unhandled");
            }

            Client.TrackException(exceptionTelemetry);
        }

        public void TrackPageView(string pageName, IDictionary<string, string> properties, IDictionary<string, double> metrics, TimeSpan duration) {
            var pageViewTelemetry = new PageViewTelemetry(pageName);
            // The duration is reported as the caller gives it; nothing is timed here.
            pageViewTelemetry.Duration = duration;

            if(properties != null) {
                foreach(var prop in properties) {
                    pageViewTelemetry.Properties[prop.Key] = prop.Value;
                }
            }

            if(metrics != null) {
                foreach(var metric in metrics) {
                    pageViewTelemetry.Metrics[metric.Key] = metric.Value;
                }
            }

            Client.TrackPageView(pageViewTelemetry);
        }

        public void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics, double value) {
            var metricEvent = new EventTelemetry(name);
            // The value is stored under the event's own name, and caller metrics are applied
            // afterwards. So name "Export" with value 3 and metrics {Export: 5} sends 5.
            metricEvent.Metrics.Add(name, value);
            if(properties != null) {
                foreach(var prop in properties) {
                    metricEvent.Properties[prop.Key] = prop.Value;
                }
            }
            if(metrics != null) {
                foreach(var metric in metrics) {
                    metricEvent.Metrics[metric.Key] = metric.Value;
                }
            }
            Client.TrackEvent(metricEvent);
        }

        public ITelemetryOperation StartOperation(string name) {
            // The caller must dispose the returned operation to end and send it.
            return new AiTelemetryOperation(Client.StartOperation<RequestTelemetry>(name));
        }

        public void Dispose() {
            // Blocks until the flush finishes, so buffered items are sent before disposal returns.
            var telemetryFlush = Client.FlushAsync(default(CancellationToken));
            telemetryFlush.Wait();
        }
    }

    /// <summary>
    /// Runs on each item before the channel and decides whether it reaches the next processor.
    /// </summary>
    internal class AiTelemetryProcessor : ITelemetryProcessor {
        public AiTelemetryProcessor(ITelemetryProcessor next) {
            Next = next;
        }

        private ITelemetryProcessor Next { get; set; }

        public void Process(ITelemetry item) {
            string value;
            // A marked request with Success null or true is dropped. A marked request with Success
            // false continues below and is forwarded.
            if (item is RequestTelemetry telemetryOperation && telemetryOperation.Properties.TryGetValue("__skip", out value) && telemetryOperation.Success.GetValueOrDefault(true)) {
                // operation has Succeeded, skip sending telemetry
                return;
            }

            // Any other item carrying the skip marker, other than a failed operation, is also
            // withheld from the next processor.
            if (item is RequestTelemetry || !(item is ISupportProperties supportProperties) || !supportProperties.Properties.TryGetValue("__skip", out value)) {
                // Items that don't implement ISupportProperties always pass.
                Next.Process(item);
            }
        }
    }

}
