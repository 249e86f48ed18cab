using System;
using System.Configuration;
using System.Runtime.InteropServices;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Hilfsklasse, die die Geometrieroutinen konfiguriert
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Runs once before the first static member access, so UseParallelComputing always sees the
        /// configured initializer applied.
        /// </summary>
        static Config()
        {
            Initialize();
        }

        /// <summary>
        /// Initialisiert die Bibliothek anhand der Einstellung im Konfigurationsfile
        /// </summary>
        public static void Initialize ()
        {
            // die echte Initialisierungsklasse wird aus dem .config-File entnommen
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/BriveVik.Geometry.Properties.Settings");
            // A missing section, setting or empty value leaves the library uninitialized without
            // an error.
            if (section != null)
            {
                // das ist die Initialisierungsklasse, die per Konfigurationsfile
                // bestimmt wird
                string config_value;
                string config_item = "Initializer";
                SettingElement element = section.Settings.Get(config_item);
                if (element != null)
                {
                    config_value = element.Value.ValueXml.InnerText;
                    if (!String.IsNullOrEmpty(config_value))
                    {
                        // ein Initier ist definiert; holen und instantiieren. Der Konstruktor
                        // macht den Rest
                        Type initializer_type = Type.GetType(config_value, true);
                        // The instance is discarded; only its constructor's side effects matter,
                        // and a non-public constructor is allowed.
                        Activator.CreateInstance(initializer_type, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sollen Geometrieroutinen in mehreren Threads betrieben werden?
        /// </summary>
        public static bool UseParallelComputing
        {
            // One-byte boolean marshalling matches the native getter and setter.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Module1.GetElleMexUseParallelComputing(); }
            [param: MarshalAs(UnmanagedType.U1)] set { Module1.SetElleMexUseParallelComputing(value); }
        }


    }
} //end of namespace BriveVik.Geometry
