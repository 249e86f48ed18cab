using System;

namespace BriveVik.Easymap {

    /// <summary>
    /// Names the tab of the global settings dialog on which a setting is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GlobalSettingsTabAttribute : Attribute {

        public GlobalSettingsTabAttribute(GlobalSettingsTabs tab) {
            Tab = tab;
        }

        public GlobalSettingsTabs Tab { get; private set; }
    }
}
