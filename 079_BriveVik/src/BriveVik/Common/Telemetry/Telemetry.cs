/*
 * Collects per-day action counts in a local XML file and uploads them to a web service from time
 * to time. SaveStatistic merges the in-memory counts from Logging.Telemetry into today's entry of
 * the file data, drops days older than a year, rewrites the file and clears the memory. It then
 * sends when forced, or when the weekly and three-day intervals have both passed. SendTelemetry
 * turns the data into one record per day and action; on success it stamps the send time and
 * deletes the file, so the same counts do not go out twice. TelemetryData and TelemetryDataEntry
 * read and write the file format, and TelemetrySettings keeps the timestamps and a per-user GUID
 * in the registry.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.ProductVersionSvc.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TelemetryService = BriveVik.Common.ProductVersionSvc.TelemetryService;

namespace BriveVik.Common.Telemetry {
    public static class TelemetryClient {
        /// <summary>
        /// Every failure, including a failed upload, is only traced, so the file stays and its
        /// counts, plus newer ones, go out on the next successful send. When data is null, the file
        /// and in-memory counts are merged here; SaveStatistic passes its already merged data.
        /// </summary>
        private static void SendTelemetry(TelemetryData data, string productName, Version productVersion) {
            try {
                // With telemetry switched off nothing is read or sent, and the file is left
                // untouched.
                if (!Logging.Telemetry.Enabled)
                    return;

                if (data == null)
                    data = AggregateTelemetry();

                // An empty set sends nothing and leaves LastStatSend unchanged.
                if (data.Entries.Count == 0)
                    return;

                System.Diagnostics.Trace.TraceInformation("TelemetryService: Telemetry wird gesendet.");

                BasicHttpBinding binding = new BasicHttpBinding();
                var endpoint = new EndpointAddress(Settings.Default.TelemetryServiceUrl);

                // Disposing the client closes the channel after the single call.
                using (TelemetryService.TelemetryServiceClient client = new TelemetryService.TelemetryServiceClient(binding, endpoint)) {
                    string name = productName;
                    string version = productVersion.ToString();
                    // The per-user GUID from the registry. It is created and stored on first read,
                    // and is empty only when the registry access fails.
                    string guid = TelemetrySettings.GUID.ToString();
                    List<TelemetryService.TelemetryAction> actions = new List<TelemetryService.TelemetryAction>();
                    TelemetryService.TelemetryAction action;

                    // Makes one record for each day and action pair: two days with three actions
                    // each give six records, each carrying its day as Date.
                    foreach (var dataEntry in data.Entries) {
                        foreach (KeyValuePair<string, int> dataAction in dataEntry.Value.Actions) {
                            action = new TelemetryService.TelemetryAction();
                            action.Name = dataAction.Key;
                            action.Count = dataAction.Value;
                            action.Date = dataEntry.Key;
                            actions.Add(action);
                        }
                    }
                    client.SaveTelemetry(name, version, guid, actions.ToArray());
                }
                // Reached only when SaveTelemetry returned without throwing, so LastStatSend marks
                // successful uploads only, and only then is the uploaded file removed.
                TelemetrySendFinished();
                DeleteOldTelemetry();
            }
            catch (Exception ex) {
                TraceHelper.TraceError("TelemetryService: " + ex.ToString(), ex, true);
            }
        }


        private static void TelemetrySendFinished() {
            // The setter stores this as UTC in the registry; the seven-day check in SaveStatistic
            // reads it back.
            TelemetrySettings.LastStatSend = DateTime.Now;
            System.Diagnostics.Trace.TraceInformation("TelemetryService: Telemetry erfolgreich gesendet.");
        }

        /// <summary>
        /// Adds the in-memory counts to today's entry of the file data and writes nothing. A
        /// missing or unparsable file gives empty data; a file that cannot be opened throws.
        /// </summary>
        private static TelemetryData AggregateTelemetry() {
            Dictionary<string, int> telemetry = Logging.Telemetry.Current.Entries;
            TelemetryData statData = ReadOldStatistic();

            if (statData == null)
                statData = new TelemetryData();

            DateTime today = DateTime.Today;
            TelemetryDataEntry todayEntry = null;

            // Keys are local midnight values: DateTime.Today here and, after a trip through the
            // file, the date parsed in Local mode. Repeated saves on one day therefore hit the
            // same entry.
            if (statData.Entries.ContainsKey(today))
                todayEntry = statData.Entries[today];
            else {
                todayEntry = new TelemetryDataEntry();
                todayEntry.Date = today;
                statData.Entries.Add(todayEntry.Date, todayEntry);
            }

            // Counts for an action already in today's entry are added: 3 in the file plus 2 in
            // memory gives 5.
            foreach (var stat in telemetry)
                if (todayEntry.Actions.ContainsKey(stat.Key))
                    todayEntry.Actions[stat.Key] += stat.Value;
                else
                    todayEntry.Actions.Add(stat.Key, stat.Value);

            return statData;
        }

        //Alte Daten löschen
        private static void DeleteOldTelemetry() {
            try {
                // Removes the whole file, so the next save starts from the new counts alone.
                // File.Delete does not throw for a missing file; other errors are only traced.
                File.Delete(string.Format("{0}\\{1}",
                     TelemetrySettings.StatFilePath,
                           TelemetrySettings.FileName));
            }
            catch (Exception ex) {
                TraceHelper.TraceError("TelemetryService: " + ex.ToString(), ex, true);
            }
        }

        //Telemetry-Datei aus dem lokalen Anwendungsdatenverzeichnis lesen
        private static TelemetryData ReadOldStatistic() {
            // A missing file yields null, which AggregateTelemetry turns into empty data.
            try {
                string statpath = Path.Combine(TelemetrySettings.StatFilePath, TelemetrySettings.FileName);
                if (!File.Exists(statpath))
                    return null;

                // With FileShare.None, opening fails while another instance holds the file; the
                // error is passed to the caller so the file is not overwritten.
                using (FileStream fs = File.Open(statpath, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    var result = new TelemetryData();
                    var reader = new XmlTextReader(fs);
                    // With no resolver, the reader does not fetch external DTDs or entities that
                    // the file references.
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // Moves onto the first node; the IsStartElement call in ReadXml then skips the
                    // XML declaration to reach the root.
                    if (reader.Read())
                        result.ReadXml(reader);

                    return result;
                }
            }
            catch (FileNotFoundException) {
                //Kommt öfter vor, wenn mehrere Instanzen die Datei bearbeiten
            }
            catch (IOException) {
                // FileNotFoundException is caught first, so only other IO errors, such as the
                // sharing violation, reach here. They pass through AggregateTelemetry to the
                // handler in SaveStatistic, which then skips the write and keeps the in-memory
                // counts.
                throw;
            }
            catch (UnauthorizedAccessException) {
                throw;
            }
            catch (Exception ex) {
                // Malformed XML, an unreadable date or number, or a repeated date or action key
                // ends up here. The file's data is then ignored, and the next write replaces the
                // file with only the new counts.
                TraceHelper.TraceError("TelemetryService: " + ex.ToString(), ex, true);
            }

            return null;
        }

        public static Task SaveStatisticAsync(string productName, Version productVersion) {
            // Runs SaveStatistic on a pool thread with sendAlways false; SaveStatistic catches its
            // own exceptions.
            return Task.Factory.StartNew(
                      () => SaveStatistic(productName, productVersion, false));
        }

        /// <summary>
        /// With sendAlways true, the upload happens even inside the weekly window.
        /// </summary>
        public static void SaveStatistic(string productName, Version productVersion, bool sendAlways) {
            try {
                //Telemetry abgeschaltet?
                if (!Logging.Telemetry.Enabled || Logging.Telemetry.Current.Entries.Count() == 0)
                    return;

                // The same in-memory dictionary that AggregateTelemetry reads. It is kept so it
                // can be cleared once the file holds its counts.
                Dictionary<string, int> telemetry = Logging.Telemetry.Current.Entries;
                TelemetryData data = AggregateTelemetry();

                // ToList copies the pairs so that entries can be removed while iterating. A day
                // more than 365 days before now is dropped; today's entry always stays.
                foreach (var entry in data.Entries.ToList()) {
                    if (DateTime.Now - entry.Key > new TimeSpan(365, 0, 0, 0))
                        data.Entries.Remove(entry.Key);
                }

                string file = Path.Combine(TelemetrySettings.StatFilePath, TelemetrySettings.FileName);

                // FileMode.Create truncates the existing file, but the data written is that file's
                // content already merged with memory. FileShare.None makes a concurrent open in
                // another instance fail with an IOException.
                using (FileStream fs = File.Open(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                using (XmlTextWriter writer = new XmlTextWriter(fs, System.Text.Encoding.UTF8)) {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    data.WriteXml(writer);
                    writer.WriteEndDocument();
                }

                // Cleared only after the write succeeded. If writing throws, the counts stay in
                // memory and are merged again on the next call.
                telemetry.Clear();

                TimeSpan statDelay = new TimeSpan(7, 0, 0, 0); //eine Woche
                TimeSpan attemptDelay = new TimeSpan(3, 0, 0, 0); //drei Tage
                //Statistik nur alle sieben Tage absetzen

                if (sendAlways || (DateTime.Now - TelemetrySettings.LastStatSend > statDelay && DateTime.Now - TelemetrySettings.LastStatSendAttempt > attemptDelay)) {
                    // Stamped before sending, so a failing upload is retried no sooner than three
                    // days later, while LastStatSend moves only on success.
                    TelemetrySettings.LastStatSendAttempt = DateTime.Now;
                    SendTelemetry(data, productName, productVersion);
                }
            }
            catch (Exception ex) {
                TraceHelper.TraceError("TelemetryService: " + ex.ToString(), ex, true);
            }
        }
    }

    /// <summary>
    /// Per-day entries keyed by date, written as a TelemetryData root element holding one
    /// TelemetryDataEntry element per day.
    /// </summary>
    public class TelemetryData : IXmlSerializable {
        public TelemetryData() {
            Entries = new Dictionary<DateTime, TelemetryDataEntry>();
        }

        public Dictionary<DateTime, TelemetryDataEntry> Entries {
            get;
            private set;
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema() {
            // No schema is given; ReadXml and WriteXml do the serialization by hand.
            return null;
        }

        /// <summary>
        /// Reads child entries until a node that is not an entry start, normally the root's end
        /// tag, then consumes that tag. A repeated date makes Add throw.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader) {
            if (reader.IsStartElement("TelemetryData")) {
                // An empty root element has no end tag, so ReadEndElement must not run.
                if (reader.IsEmptyElement)
                    return;

                // After each entry's ReadXml, the reader sits on that entry's end tag, or on the
                // entry itself when it is empty, so Read moves to the next sibling.
                while (reader.Read()) {
                    if (reader.IsStartElement("TelemetryDataEntry")) {
                        var entry = new TelemetryDataEntry();
                        entry.ReadXml(reader);
                        Entries.Add(entry.Date, entry);
                    }
                    else
                        break;

                }

                reader.ReadEndElement();
            }
        }


        public void WriteXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("TelemetryData");

            foreach (var entry in Entries) {
                entry.Value.WriteXml(writer);
            }

            writer.WriteEndElement();
        }


        #endregion
    }

    /// <summary>
    /// Action counts for one day, written as Action elements with Key and Value attributes.
    /// </summary>
    public class TelemetryDataEntry : IXmlSerializable {
        public TelemetryDataEntry() {
            Actions = new Dictionary<string, int>();
        }

        public Dictionary<string, int> Actions {
            get;
            private set;
        }

        public DateTime Date {
            get;
            set;
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader) {
            if (!reader.IsStartElement("TelemetryDataEntry"))
                return;

            // Local mode turns the stored offset back into local time, as when writing, so a day
            // written as local midnight reads back as the same key.
            Date = XmlConvert.ToDateTime(reader.GetAttribute("Date"), XmlDateTimeSerializationMode.Local);

            // An entry with no actions is a self-closing element with no end tag, so the loop
            // below must not run.
            if (reader.IsEmptyElement)
                return;

            // Action elements are empty, so each Read goes straight to the next Action. The first
            // node that is not an Action, the entry's end tag, stops the loop and is left for the
            // caller to step past.
            while (reader.Read()) {
                if (reader.IsStartElement("Action")) {
                    string key = reader.GetAttribute("Key");
                    int value = XmlConvert.ToInt32(reader.GetAttribute("Value"));
                    // A repeated Key makes Add throw, which ReadOldStatistic catches and traces.
                    Actions.Add(key, value);
                }
                else
                    break;

            }
        }

        public void WriteXml(System.Xml.XmlWriter writer) {
            writer.WriteStartElement("TelemetryDataEntry");
            writer.WriteAttributeString("Date", XmlConvert.ToString(Date, XmlDateTimeSerializationMode.Local)); //Klappt nicht mit writer.WriteElementString
            foreach (var action in Actions) {
                writer.WriteStartElement("Action");
                writer.WriteAttributeString("Key", action.Key);
                writer.WriteAttributeString("Value", XmlConvert.ToString(action.Value));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Gives the telemetry file location and keeps the send timestamps and the GUID under a
    /// TelemetryService subkey of the per-user application registry key. The getters trace errors
    /// and return a minimum date or an empty GUID instead of throwing.
    /// </summary>
    class TelemetrySettings {
        //Daten\Anwendungsdaten\PRODUCT\Telemetry.xml
        public static string StatFilePath {
            get {
                // The per-user local application data folder, which WinForms builds from the
                // assembly's company, product and version and creates if it is missing.
                return Application.LocalUserAppDataPath;
            }
        }
        private static readonly string RegistryRootKey = "TelemetryService";
        private static readonly string RegistryLastStatSend = "TSlastStatSend";
        private static readonly string RegistryLastStatSendAttempt = "TSlastStatSendAttempt";
        private static readonly string RegistryGUID = "TSguid";
        public static readonly string FileName = "telemetry.xml";

        public static DateTime LastStatSend {
            get {
                try {
                    // CreateSubKey opens the key or creates it, so a first run gets an empty key
                    // and the default value below.
                    var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                    if (rk == null)
                        return DateTime.MinValue;

                    try {
                        // A missing value falls back to the minimum date, so the first save finds
                        // the weekly interval long passed.
                        string ticks = (string)rk.GetValue(RegistryLastStatSend, DateTime.MinValue.ToUniversalTime().ToString("o"));
                        if (string.IsNullOrEmpty(ticks))
                            return DateTime.MinValue;
                        return Convert.ToDateTime(ticks); //Format z.B. 2013-10-09T06:52:42.9550706Z, also UTC-Zeit
                    }
                    finally {
                        rk.Close();
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                    return DateTime.MinValue;
                }
            }
            set {
                var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                if (rk == null)
                    return;

                try {
                    // Stores the UTC time in round-trip "o" format; Convert.ToDateTime turns it
                    // back into local time for comparison with DateTime.Now.
                    rk.SetValue(RegistryLastStatSend, value.ToUniversalTime().ToString("o"));
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                }
                finally {
                    rk.Close();
                }
            }
        }

        /// <summary>
        /// Same storage scheme as LastStatSend under its own value name; SaveStatistic stamps it
        /// before each upload attempt.
        /// </summary>
        public static DateTime LastStatSendAttempt {
            get {
                try {
                    var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                    if (rk == null)
                        return DateTime.MinValue;

                    try {
                        string ticks = (string)rk.GetValue(RegistryLastStatSendAttempt, DateTime.MinValue.ToUniversalTime().ToString("o"));
                        if (string.IsNullOrEmpty(ticks))
                            return DateTime.MinValue;
                        return Convert.ToDateTime(ticks); //Format z.B. 2013-10-09T06:52:42.9550706Z, also UTC-Zeit
                    }
                    finally {
                        rk.Close();
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                    return DateTime.MinValue;
                }
            }
            set {
                var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                if (rk == null)
                    return;

                try {
                    rk.SetValue(RegistryLastStatSendAttempt, value.ToUniversalTime().ToString("o"));
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                }
                finally {
                    rk.Close();
                }
            }
        }

        public static Guid GUID {
            get {
                try {
                    var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                    if (rk == null)
                        return Guid.Empty;

                    try {
                        // The GUID is stored in its string form. An unparsable value throws, and
                        // the catch below returns an empty GUID for this call.
                        Guid result = Guid.Parse((string)rk.GetValue(RegistryGUID, Guid.Empty.ToString()));
                        // On first use a new GUID is generated and stored, so later reads and
                        // uploads carry the same identifier.
                        if (result == Guid.Empty) {
                            result = Guid.NewGuid();
                            GUID = result;
                        }
                        return result;
                    }
                    finally {
                        rk.Close();
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                    return Guid.Empty;
                }
            }
            private set {
                var rk = Application.UserAppDataRegistry.CreateSubKey(RegistryRootKey);
                if (rk == null)
                    return;

                try {
                    // SetValue stores the Guid as its string form, which Guid.Parse reads back.
                    rk.SetValue(RegistryGUID, value);
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("TelemetryService: " + ex.ToString());
                }
                finally {
                    rk.Close();
                }
            }
        }
    }
}
