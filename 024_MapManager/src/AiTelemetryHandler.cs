/*
 * Sends the application's telemetry to Application Insights: the constructor builds a client, tags
 * it with anonymised machine, user and session identifiers, and publishes the instance through the
 * static Current property. The tracking methods copy caller-supplied properties and metrics onto a
 * fresh telemetry item before handing it to the client, so a later key overwrites an earlier one.
 * StartOperation wraps a request operation in a nested type whose Dispose ends the operation and
 * clears Telemetry.CurrentOperation. Buffered items are only guaranteed to leave once
 * SendTelemetry or Dispose flushes the client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using BriveVik.Services;

namespace MapManager
{
  internal class AiTelemetryHandler : ITelemetryHandler
  {
    private const string ConnectionString =
      "InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=https://westeurope-5.in.applicationinsights.azure.com/;LiveEndpoint=https://westeurope.livediagnostics.monitor.azure.com/";

    public AiTelemetryHandler()
    {
      var configuration = TelemetryConfiguration.CreateDefault();
      configuration.ConnectionString = ConnectionString;
      configuration.TelemetryChannel.DeveloperMode = Telemetry.DebugMode;

      Client = new Microsoft.ApplicationInsights.TelemetryClient(configuration);

      string? machineName = null;

      try
      {
        machineName = Environment.MachineName;
      }
      catch
      {
      }

      // Outside debug mode the machine name is reported only as the hex form of its hash code; in
      // debug mode, or when the name could not be read, no role instance is set.
      Client.Context.Cloud.RoleInstance = Telemetry.DebugMode || machineName == null
        ? null
        : machineName.GetHashCode().ToString("X");
      Client.Context.Component.Version = App.AppVersion.ToString();
      Client.Context.Device.Id = "LT-Map-Manager";
      Client.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
      Client.Context.GlobalProperties.Add("Language", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
      Client.Context.GlobalProperties.Add("Culture", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
      string userKey = Environment.UserDomainName + "\\" + Environment.UserName;
      Client.Context.User.Id = Telemetry.DebugMode ? userKey : userKey.GetHashCode().ToString("x");
      // A fresh GUID per constructed handler gives each handler instance its own session id.
      Client.Context.Session.Id = Guid.NewGuid().GetHashCode().ToString("x");
      // The most recently constructed handler becomes Current, which stays null until a
      // constructor has run.
      Current = this;
    }

    internal static AiTelemetryHandler Current { get; private set; } = null!;

    internal Microsoft.ApplicationInsights.TelemetryClient Client { get; set; }

    public void SendTelemetry()
    {
      Client.Flush();
    }

    public void TrackEvent(string eventName, IDictionary<string, string>? properties, IDictionary<string, double>? metrics)
    {
      Client.TrackEvent(eventName, properties, metrics);
    }

    /// <summary>
    /// When unhandled is true, the severity is raised to Critical and a HandledAt marker is added
    /// after the caller's properties have been copied.
    /// </summary>
    public void TrackException(Exception ex, IDictionary<string, string>? properties, IDictionary<string, double>? metrics, bool unhandled)
    {
      var telemetry = new ExceptionTelemetry(ex);

      if (properties != null)
      {
        foreach (var keyValuePair in properties)
          telemetry.Properties[keyValuePair.Key] = keyValuePair.Value;
      }

      if (metrics != null)
      {
        foreach (var keyValuePair in metrics)
          telemetry.Metrics[keyValuePair.Key] = keyValuePair.Value;
      }

      if (unhandled)
      {
        telemetry.SeverityLevel = SeverityLevel.Critical;
        telemetry.Properties.Add("HandledAt", "Unhandled");
      }

      Client.TrackException(telemetry);
    }

    public void TrackPageView(string pageName, IDictionary<string, string>? properties, IDictionary<string, double>? metrics, TimeSpan duration)
    {
      var telemetry = new PageViewTelemetry(pageName)
      {
        Duration = duration
      };

      if (properties != null)
      {
        foreach (var keyValuePair in properties)
          telemetry.Properties[keyValuePair.Key] = keyValuePair.Value;
      }

      if (metrics != null)
      {
        foreach (var keyValuePair in metrics)
          telemetry.Metrics[keyValuePair.Key] = keyValuePair.Value;
      }

      Client.TrackPageView(telemetry);
    }

    /// <summary>
    /// The value is stored as a metric keyed by the event name before the caller's metrics are
    /// copied. For example, name "Export", value 1 and metrics {"Export": 3} end with Export = 3.
    /// </summary>
    public void TrackEvent(string name, IDictionary<string, string>? properties, IDictionary<string, double>? metrics, double value)
    {
      var telemetry = new EventTelemetry(name);
      telemetry.Metrics.Add(name, value);
      if (properties != null)
      {
        foreach (var keyValuePair in properties)
          telemetry.Properties[keyValuePair.Key] = keyValuePair.Value;
      }

      if (metrics != null)
      {
        foreach (var keyValuePair in metrics)
          telemetry.Metrics[keyValuePair.Key] = keyValuePair.Value;
      }

      Client.TrackEvent(telemetry);
    }

    /// <summary>
    /// Disposing the returned object disposes the operation holder, so callers should wrap it in a
    /// using block.
    /// </summary>
    public ITelemetryOperation StartOperation(string name)
    {
      return new AiTelemetryOperation(Client.StartOperation<RequestTelemetry>(name));
    }

    public void Dispose()
    {
      Client?.Flush();
    }

    private class AiTelemetryOperation : ITelemetryOperation
    {
      public IOperationHolder<RequestTelemetry> Operation;

      internal AiTelemetryOperation(IOperationHolder<RequestTelemetry> operation)
      {
        Operation = operation;
        // Every operation starts with a metric named after itself set to 1.0, which acts as a
        // count of one per operation.
        Operation.Telemetry.Metrics.Add(Operation.Telemetry.Name, 1.0);
      }

      public string ActionName => Operation.Telemetry.Name;

      public IDictionary<string, string> Properties => Operation.Telemetry.Properties;

      public IDictionary<string, double> Metrics => Operation.Telemetry.Metrics;

      public bool Success
      {
        // An operation whose outcome was never set reads as successful.
        get => Operation.Telemetry.Success.GetValueOrDefault(true);
        set
        {
          Operation.Telemetry.Success = value;
          // The response code mirrors the flag, so a failure shows as "500" and a success as
          // "200".
          Operation.Telemetry.ResponseCode = value ? "200" : "500";
        }
      }

      public bool SkipOnSuccess
      {
        get
        {
          // Only the presence of the marker key matters; its stored value is never read.
          return Operation.Telemetry.Properties.TryGetValue("__skip", out _);
        }
        set
        {
          if (value)
            Operation.Telemetry.Properties["__skip"] = true.ToString();
          else
            Operation.Telemetry.Properties.Remove("__skip");
        }
      }

      public void Dispose()
      {
        Trace.TraceInformation($"Operation end: Success={Success}, {ActionName}");
        // The trace line reads Success and ActionName, so it must run while Operation is still
        // valid.
        Operation?.Dispose();
        Telemetry.CurrentOperation = null;
      }
    }
  }
}
