using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using System;
using System.Collections.Generic;
using System.Configuration;
namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Erzeugt/ändert LTProvider-Connectionstrings.
    /// </summary>
    public class ConnectionStringBuilder
    {

        /// <summary>
        /// AdditionalSettings form the base of the string; the named properties are written
        /// afterwards and replace equal keys.
        /// </summary>
        public ArgumentDictionary AdditionalSettings { get; private set; } = new ArgumentDictionary(true, true, ';');


        public ConnectionStringBuilder()
        {
        }

        public ConnectionStringBuilder(string provider, string dsn)
        {
            Provider = provider;
            Dsn = dsn;
        }

        public string Provider { get; set; }
        public string Dsn { get; set; }

        /// <summary>
        /// Der Inhalt von "Layer=" in den Ergebnis-Connectionstring.
        /// </summary>
        public string Layer { get; set; }

        /// <summary>
        /// Alles was Mode=... ist um Verbindung aufzubauen.
        /// </summary>
        public string Mode { get; set; }

        
        /// <summary>
        /// Der für "ProjectionSettings=" zu verwendende Rohstring.
        /// </summary>
        public string ProjectionSettingsRaw { get; set; }

        /// <summary>
        /// Steuert, dass beim Aufbau der Komponente("GetInOrder/ComponentFactory") für
        /// jeden Filenamen <see cref="BriveVik.Maps.Providers.Dataproviders.ScrewyDataProvider.FileExists"/>
        /// auf Exception geprüft wird.<para />
        /// Defaultwert false.
        /// </summary>
        public bool CheckFilename { get; set; }

        public void SetInfoMode()
        {
            Mode = "Info";
        }

        /// <summary>
        /// Ermöglicht <see cref="GetConnectionString"/> implizit als Ergebnis zu bekommen.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetConnectionString();
        }

        public bool DebugAllowDsnNull { get; set; }

        public string GetConnectionString()
        {

            // A new dictionary per call leaves AdditionalSettings unchanged, so
            // GetConnectionString can run repeatedly.
            var args = new ArgumentDictionary(true, true, ';');

           
            // Erst einmal die restlichen Argumente nehmen:
                        foreach (KeyValuePair<string, List<string>> s in AdditionalSettings)
            {
                ArgumentParser.Set(args, s.Key, s.Value);
            }

            // Dann
            if (Provider != null)
                ArgumentParser.Set(args, "Provider", Provider);
            else
                TraceHelper.Assert(false, "Warnung: Kein Provider angegeben.", false);
            if (Dsn != null)
                ArgumentParser.Set(args, "DSN", Dsn);
            else
            {
                // A missing DSN only raises a warning, unless DebugAllowDsnNull suppresses the
                // assert; the string is built without "DSN=" in either case.
                TraceHelper.Assert(DebugAllowDsnNull, "Warnung: Kein Dsn angegeben.", false);
            }


            if (ProjectionSettingsRaw != null)
                ArgumentParser.Set(args, "ProjectionSettings", ProjectionSettingsRaw);
            if (Layer != null)
                ArgumentParser.Set(args, "Layer", Layer);

            if (Mode != null)
                ArgumentParser.Set(args, "Mode", Mode);

            // The setting is only written when true; false leaves the key out rather than writing
            // false.
            if (CheckFilename)
                ArgumentParser.Set(args, "CheckFilename", true);


            var retval = ConnectionStringParser.ToString(args);
            
           


            return (string)retval;

        }


        /// <summary>
        /// Ersetzt in <paramref name="existingConnectionString"/> <paramref name="key"/> durch <paramref name="value"/>.
        /// </summary>
        /// <param name="existingConnectionString"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static string ReplaceSetting(string existingConnectionString, string key, string value)
        {
            // Parse and write back. The order and formatting of the result depend on
            // ConnectionStringParser and may differ from the input.
            var csArgs = ConnectionStringParser.Parse(existingConnectionString);

            ArgumentParser.Set(csArgs, key, value);

            
            var retval = ConnectionStringParser.ToString(csArgs);
            return (string)retval;

        }

        /// <summary>
        /// Entfernt die Setting <paramref name="key"/> in <paramref name="existingConnectionString"/>.
        /// </summary>
        /// <param name="existingConnectionString"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string RemoveSetting(string existingConnectionString, string key)
        {
            var csArgs = ConnectionStringParser.Parse(existingConnectionString);

            // A key that is not present leaves the settings unchanged.
            csArgs.Remove(key);


            var retval = ConnectionStringParser.ToString(csArgs);
            return (string)retval;

        }


        /// <summary>
        /// Bereitet <paramref name="existingConnectionString"/> dafür auf, das metadatenartig getunnelt werden kann.<br />
        /// vlgR. Drawers.GenericRenderLayerItem.DataSourceContainersSaveImplementation.
        /// </summary>
        public static string SetInfoMode(string existingConnectionString)
        {
            var csArgs = ConnectionStringParser.Parse(existingConnectionString);

            ArgumentParser.Set(csArgs, "Mode", "Info");


            
            var retval = ConnectionStringParser.ToString(csArgs);
            return (string)retval;

        }


        /// <summary>
        /// Gibt an, ob <paramref name="existingConnectionString"/> die Setting <paramref name="key"/> enthält.
        /// </summary>
        /// <param name="existingConnectionString"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool HasSetting(string existingConnectionString, string key)
        {
            var csArgs = ConnectionStringParser.Parse(existingConnectionString);

            string value;
            // Only the presence of a value counts; its content does not matter.
            if (ArgumentParser.TryGetFirstValue(csArgs, key, out value, false))
                return true;
            else
                return false;
        }



    }
}
