namespace CYRINO.Easymap.Tours.Properties
{
    /// <summary>
    /// Application settings of the tour planning (section
    /// applicationSettings/CYRINO.Easymap.Tours.Properties.Settings of the program's config file).
    /// BaseUrl is the address of the tour planning server (xServer API); the default is a
    /// placeholder that the config file replaces.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://xserver.example/")]
        public string BaseUrl
        {
            get
            {
                return ((string)(this["BaseUrl"]));
            }
        }
    }
}
