/*
 * Process-wide settings held in static fields: UI permission, interactivity, run flags and the
 * shared ICommonConfig, through which the application, registry provider and XML serializer
 * registry are reached.
 */
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using System;


namespace BriveVik.Common
{
    public static class GlobalConfig
    {        
        public static bool AllowUI { get { return m_AllowUI; } set { m_AllowUI = value; }}

        public static bool UserInteractive
        {
            // True only if the environment, or an override set through UserInteractiveExclusive,
            // reports interactive and AllowUI is still on.
            get { return _UserInteractive.Value && m_AllowUI; }
        }

        public static bool UserInteractiveExclusive
        {
            get { return _UserInteractive.Value; }
            // Replaces the cached value with a fixed one, so the environment is no longer
            // consulted.
            set { _UserInteractive = new Lazy<bool>(() => value); }
        }

        public static bool BatchExecute { get; set; }

        public static bool DebugFeatures { get; set; }

        public static bool LogAssert { get; set; }

        public static ICommonConfig Config 
        {
            get
            {
                // Created on first read from the type name in the settings. Type.GetType with true
                // throws if the type is not found, and the cast throws if it does not implement
                // ICommonConfig; assigning null lets the next read create it again.
                if (_Config == null && !string.IsNullOrEmpty(Properties.Settings.Default.GlobalConfigClass))
                    _Config = (ICommonConfig)Activator.CreateInstance(Type.GetType(Properties.Settings.Default.GlobalConfigClass, true));

                if (_Config == null)
                    throw new InvalidOperationException("Invalid GlobalConfig");

                return _Config;
            }
            set
            {
                _Config = value; 
            }
        }

        public static IApplication Application
        {
            get { return Config.Application; }
        }

        internal static IRegistryProvider RegistryProvider
        {
            get { return Config.Registry; }
        }

        internal static IXmlSerializerRegistry XmlSerializerRegistry
        {
            get { return Config.XmlSerializerRegistration; }
        }

        private static bool m_AllowUI = true;
        private static Lazy<bool> _UserInteractive = new Lazy<bool>(() => { return Environment.UserInteractive; });

        private static ICommonConfig _Config;
    }
}
