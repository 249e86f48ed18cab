using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using BriveVik.Services.Api.Licenses;
using BriveVik.Services.Licenses.Enums;
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Model;
using BriveVik.Services.Properties;
using BriveVik.Services.Web;

namespace BriveVik.Services.Licenses.Internal
{
    /// <summary>
    /// Loads, stores, renews and removes licences. A licence is stored per prefix as
    /// "&lt;prefix&gt;.lic" in the licence folder (resource CommonAppDataPath):
    /// &lt;LicenseInfo ID Serial NetworkPath NetworkFile Timestamp&gt;&lt;LicX&gt;signed licence
    /// document as text&lt;/LicX&gt;&lt;/LicenseInfo&gt;. A licence file may also be the signed
    /// &lt;LicX&gt; document itself. Every licence group is verified on load (see
    /// <see cref="Crypto.LicenseSignature"/>); the server URL is the setting ServerUrl.
    /// </summary>
    internal static class Licensing
    {
        internal const string DefaultPrefix = "default";

        /// <summary>
        /// Online and multi-user licences are renewed at most once a day unless forced.
        /// </summary>
        private static readonly TimeSpan UpdateInterval = TimeSpan.FromDays(1);

        private static string LicenseDirectory
        {
            get { return Environment.ExpandEnvironmentVariables(Resources.CommonAppDataPath); }
        }

        private static string GetLicenseFile(string prefix)
        {
            return Path.Combine(LicenseDirectory, prefix + ".lic");
        }

        /// <summary>
        /// The licence stored for the prefix, or null when none is stored.
        /// </summary>
        internal static LicenseInfo GetLicense(string prefix)
        {
            string file = GetLicenseFile(prefix);
            if (!File.Exists(file))
            {
                return null;
            }

            LicenseInfo info = ReadLicenseFile(file);
            info.Prefix = prefix;
            info.Source = LicenseSource.Stored;

            // A network licence is read from its shared file, so a licence replaced there is
            // used by every machine.
            if (!string.IsNullOrEmpty(info.NetworkFile) && File.Exists(info.NetworkFile))
            {
                try
                {
                    LicenseInfo shared = ReadLicenseFile(info.NetworkFile);
                    info.LicXLicense = shared.LicXLicense;
                    info.ID = shared.ID ?? info.ID;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Licensing: network licence '{0}' not used: {1}", info.NetworkFile, ex);
                }
            }

            return info;
        }

        internal static LicenseInfo GetLicenseFromSerial(string serial)
        {
            return GetLicenseFromSerialAsync(serial).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Activates a serial: fetches its licence group from the server, verifies and stores it
        /// under the default prefix.
        /// </summary>
        internal static async Task<LicenseInfo> GetLicenseFromSerialAsync(string serial)
        {
            if (string.IsNullOrWhiteSpace(serial))
            {
                throw new LicenseNotValidException(Resources.ErrInvalidSerial);
            }

            serial = serial.Trim();
            string signedXml = await FetchLicenseAsync(serial).ConfigureAwait(false);
            LicXLicense lic = LicXLicense.FromSignedXml(signedXml);

            var info = new LicenseInfo
            {
                ID = string.IsNullOrEmpty(lic.ID) ? serial : lic.ID,
                Serial = serial,
                LicXLicense = lic,
                Timestamp = DateTime.UtcNow,
                Source = LicenseSource.Server,
                Prefix = DefaultPrefix,
            };

            Save(info);
            return info;
        }

        /// <summary>
        /// Installs a licence file under the default prefix. A file on a network drive makes a
        /// network licence: its folder becomes the NetworkPath and the file is read from there.
        /// </summary>
        internal static LicenseInfo GetLicenseFromFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            string fullPath = Path.GetFullPath(filename);
            LicenseInfo info = ReadLicenseFile(fullPath);
            info.Prefix = DefaultPrefix;
            info.Source = LicenseSource.File;
            info.Timestamp = DateTime.UtcNow;

            if (IsNetworkPath(fullPath))
            {
                info.NetworkPath = Path.GetDirectoryName(fullPath);
                info.NetworkFile = fullPath;
            }

            Save(info);
            return info;
        }

        internal static void RemoveLicense(LicenseInfo info)
        {
            string file = GetLicenseFile(info.Prefix ?? DefaultPrefix);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Renews the licence group from the server. Runs in the background unless forced; the
        /// running update is kept in license.UpdateCompletionTask and args.UpdateCompletionTask,
        /// args.UpdateCompleteHandler is called when it ends, successful or not. A failure is
        /// kept in license.UpdateException and the licence group stays as it was.
        /// </summary>
        internal static async Task UpdateLicenseAsync(LoadLicenseArgs args, License license, bool force)
        {
            LicenseInfo info = license.LicenseInfo;
            if (info == null || string.IsNullOrEmpty(info.Serial))
            {
                // Only a licence activated with a serial can be renewed.
                return;
            }

            if (!force && !IsUpdateDue(info))
            {
                return;
            }

            Task<LicXLicense> task = args.UpdateCompletionTask;
            if (task == null || task.IsCompleted)
            {
                task = RunUpdateAsync(args, license);
                args.UpdateCompletionTask = task;
                args.UpdateTriggered = true;
            }

            license.UpdateCompletionTask = task;

            if (force)
            {
                await task.ConfigureAwait(false);
            }
        }

        private static bool IsUpdateDue(LicenseInfo info)
        {
            LicXLicenseMode mode = info.LicXLicense?.Mode ?? LicXLicenseMode.Local;
            if (mode == LicXLicenseMode.Local)
            {
                return false;
            }

            return DateTime.UtcNow - info.Timestamp > UpdateInterval;
        }

        private static async Task<LicXLicense> RunUpdateAsync(LoadLicenseArgs args, License license)
        {
            LicenseInfo info = license.LicenseInfo;
            LicXLicense result = info.LicXLicense;

            try
            {
                string signedXml = await FetchLicenseAsync(info.Serial).ConfigureAwait(false);
                LicXLicense lic = LicXLicense.FromSignedXml(signedXml);

                info.LicXLicense = lic;
                info.ID = string.IsNullOrEmpty(lic.ID) ? info.ID : lic.ID;
                info.Timestamp = DateTime.UtcNow;
                Save(info);

                license.UpdateException = null;
                result = lic;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                license.UpdateException = new LicenseNotValidException(ex);
                Trace.TraceError("Licensing: update failed: {0}", ex);
            }
            catch (Exception ex)
            {
                license.UpdateException = ex;
                Trace.TraceError("Licensing: update failed: {0}", ex);
            }

            try
            {
                args.UpdateCompleteHandler?.Invoke(license, new UpdateCompleteEventArgs { License = license, NewLicenseGroup = result });
            }
            catch (Exception ex)
            {
                Trace.TraceError("Licensing: UpdateCompleteHandler: {0}", ex);
            }

            return result;
        }

        /// <summary>
        /// Asks the licence server for the signed licence group of a serial. An unknown serial
        /// gives <see cref="LicenseNotValidException"/>, every other failure
        /// <see cref="LicenseCommunicationException"/>.
        /// </summary>
        private static async Task<string> FetchLicenseAsync(string serial)
        {
            try
            {
                var client = LicensingClient.Create();
                return await client.GetLicenseAsync(new LicenseRequest { Serial = serial }).ConfigureAwait(false);
            }
            catch (HttpClientResponseException ex)
            {
                if (ex.ResponseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new LicenseNotValidException(Resources.ErrSerialNotFound, ex);
                }

                throw new LicenseCommunicationException(ex) { ReasonPhrase = ex.ResponseMessage.ReasonPhrase };
            }
            catch (HttpRequestException ex)
            {
                throw new LicenseCommunicationException(ex);
            }
            catch (OperationCanceledException ex)
            {
                throw new LicenseCommunicationException(ex);
            }
        }

        /// <summary>
        /// Reads a stored licence (&lt;LicenseInfo&gt;) or a bare signed &lt;LicX&gt; document.
        /// </summary>
        private static LicenseInfo ReadLicenseFile(string file)
        {
            string text = File.ReadAllText(file, Encoding.UTF8);

            XElement root;
            try
            {
                root = XElement.Parse(text, LoadOptions.PreserveWhitespace);
            }
            catch (XmlException ex)
            {
                throw new System.Security.Cryptography.CryptographicException(Resources.ErrInvalidLicenseFile, ex);
            }

            if (root.Name.LocalName == "LicX")
            {
                LicXLicense bare = LicXLicense.FromSignedXml(text);
                return new LicenseInfo { ID = bare.ID, LicXLicense = bare };
            }

            if (root.Name.LocalName != "LicenseInfo")
            {
                throw new System.Security.Cryptography.CryptographicException(Resources.ErrInvalidLicenseFile);
            }

            LicXLicense lic = LicXLicense.FromSignedXml((string)root.Element("LicX"));
            var info = new LicenseInfo
            {
                ID = (string)root.Attribute("ID") ?? lic.ID,
                Serial = (string)root.Attribute("Serial"),
                NetworkPath = (string)root.Attribute("NetworkPath"),
                NetworkFile = (string)root.Attribute("NetworkFile"),
                LicXLicense = lic,
            };

            var timestamp = (string)root.Attribute("Timestamp");
            if (!string.IsNullOrEmpty(timestamp) && DateTime.TryParse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var t))
            {
                info.Timestamp = t.ToUniversalTime();
            }

            return info;
        }

        private static void Save(LicenseInfo info)
        {
            if (info.LicXLicense == null)
            {
                return;
            }

            var root = new XElement("LicenseInfo",
                new XElement("LicX", info.LicXLicense.SignedXml));
            SetAttribute(root, "ID", info.ID);
            SetAttribute(root, "Serial", info.Serial);
            SetAttribute(root, "NetworkPath", info.NetworkPath);
            SetAttribute(root, "NetworkFile", info.NetworkFile);
            SetAttribute(root, "Timestamp", info.Timestamp.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));

            string file = GetLicenseFile(info.Prefix ?? DefaultPrefix);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, root.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
        }

        private static void SetAttribute(XElement element, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                element.SetAttributeValue(name, value);
            }
        }

        private static bool IsNetworkPath(string fullPath)
        {
            try
            {
                if (new Uri(fullPath).IsUnc)
                {
                    return true;
                }

                string root = Path.GetPathRoot(fullPath);
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
