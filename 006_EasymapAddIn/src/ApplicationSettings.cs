/*
 * Exposes a set of host-wide settings to add-in callers as read/write properties. The instance
 * holds no state of its own: every accessor reads or writes a static switch or a global settings
 * object, so all instances share the same values. Several setters call a GlobalSettings.Current
 * method instead of assigning the member that their getter reads.
 */
using BriveVik.Services.WinForms.UpdateClient;
using BriveVik.Common.Logging;
using BriveVik.Easymap;

namespace Easymap.AddIn
{
  public class ApplicationSettings
  {
    internal ApplicationSettings() { }

    public bool CheckUpdates
    {
      get
      {
        // Any positive frequency reads as true. Writing true stores 3 and writing false stores 0,
        // so a stored 7 reads as true, but writing that true back replaces the 7 with 3.
        return ProductVersionSettings.FrequencySwitch.Value > 0;
      }
      set
      {
        ProductVersionSettings.FrequencySwitch.Value = value ? 3 : 0;
      }
    }
    public bool SendErrorReports
    {
      get
      {
        return TraceHelper.SendErrorReports.Value.Value;
      }
      set
      {
        TraceHelper.SendErrorReports.Value.Value = value;
      }
    }
    public bool SendTelemetry
    {
      get
      {
        return GlobalSettings.SendTelemetrySwitch.Value;
      }
      set
      {
        GlobalSettings.SendTelemetrySwitch.Value = value;
      }
    }
    public int DrawingQuality
    {
      get
      {
        // The int is cast to and from the drawing-quality enum with no range check in this code.
        // The getter reads the default value, while the setter calls SetDrawingQuality.
        return (int)BriveVik.Maps.Providers.AssemblyGlobalProperties.DefaultDrawingQuality;
      }
      set
      {
        GlobalSettings.Current.SetDrawingQuality((BriveVik.Maps.Providers.AssemblyGlobalProperties.DrawingQuality)value);
      }
    }
    public bool ParallelCompute
    {
      get
      {
        return BriveVik.Geometry.Config.UseParallelComputing;
      }
      set
      {
        GlobalSettings.Current.SetParallelComputing(value);
      }
    }
    public bool ZoomToClip
    {
      get
      {
        return BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.InseldarstellungHelper.ZoomAfterInselChange;
      }
      set
      {
        BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.InseldarstellungHelper.ZoomAfterInselChange = value;
      }
    }
    public int AutosaveInterval
    {
      get
      {
        return BriveVik.Easymap.App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Value;
      }
      set
      {
        BriveVik.Easymap.App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Value = value;
      }
    }

    public bool AddressGeocoderEnabled
    {
      get
      {
        return GlobalSettings.ServicesEnabledSwitch.Value;
      }
      set
      {
        GlobalSettings.ServicesEnabledSwitch.Value = value;
      }
    }
  }
}
