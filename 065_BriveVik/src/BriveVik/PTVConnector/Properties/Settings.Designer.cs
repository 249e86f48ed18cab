namespace BriveVik.PTVConnector.Properties
{
  /// <summary>
  /// Application settings of the PTV connector: the addresses of the PTV servers, the map name
  /// sent to them and the data directory of the local map server. No defaults are given; the
  /// values come from the application's configuration.
  /// </summary>
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.8.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

    public static Settings Default
    {
      get { return defaultInstance; }
    }

    /// <summary>Address of the xMap server (SOAP).</summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string xMapServerURL
    {
      get { return ((string)(this["xMapServerURL"])); }
    }

    /// <summary>Address of the eMap server (PTVMapCreator).</summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string ServerURL
    {
      get { return ((string)(this["ServerURL"])); }
    }

    /// <summary>Name of the map the servers are asked for.</summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string MapName
    {
      get { return ((string)(this["MapName"])); }
    }

    /// <summary>Data directory of the local map server (MapServer control).</summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string MapserverDataDictionary
    {
      get { return ((string)(this["MapserverDataDictionary"])); }
    }
  }
}
