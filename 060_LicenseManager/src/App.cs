using System;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Services.Licenses;

namespace LicenseManager
{
    /// <summary>
    /// The licence state of this run: the licence stored for the prefix the caller passed
    /// (/LicensePrefix:, else "default"), loaded and renewed through BriveVik.Services.Licenses.
    /// </summary>
    internal static class App
    {
        /// <summary>
        /// Raised when a background renewal of the licence ends, successful or not; may come on
        /// a worker thread.
        /// </summary>
        public static event EventHandler UpdateComplete;

        /// <summary>
        /// Prefix the licence is stored under.
        /// </summary>
        public static string LicensePrefix { get; private set; } = "default";

        /// <summary>
        /// True when the program was started to take a licence just chosen at the application's
        /// first start (/Mode:trial): the page then shows a summary without the remove command.
        /// </summary>
        public static bool IsNewLicense { get; private set; }

        /// <summary>
        /// The loaded licence; null when none is stored.
        /// </summary>
        public static License CurrentLicense { get; private set; }

        /// <summary>
        /// Reads /LicensePrefix: and /Mode: from the command line.
        /// </summary>
        internal static void Initialize(CommandLineParams cmdLine)
        {
            string prefix = cmdLine.GetFlagValue("licenseprefix", null);
            if (!string.IsNullOrEmpty(prefix))
                LicensePrefix = prefix.Trim('"');

            IsNewLicense = cmdLine.GetFlagValueLowerInvariant("mode") == "trial";
        }

        /// <summary>
        /// Loads the licence stored for the prefix; its renewal runs in the background and ends
        /// with <see cref="UpdateComplete"/>. Throws when the stored licence is not valid.
        /// </summary>
        internal static void LoadLicense()
        {
            var args = new LoadLicenseArgs
            {
                LicensePrefix = LicensePrefix,
                UpdateCompleteHandler = OnUpdateComplete,
            };

            CurrentLicense = License.LoadLicenseAsync(args).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Asks the licence server for the licence of a serial; the licence it grants is stored
        /// and becomes the current one. Throws when the server refuses or cannot be reached.
        /// </summary>
        internal static void LoadLicenseFromSerial(string serial)
        {
            // Off the UI thread, so the request does not wait for the thread that waits for it.
            CurrentLicense = Task.Run(() => License.LoadFromSerialAsync(serial)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Removes the licence stored for the prefix from this machine.
        /// </summary>
        public static void RemoveLicense()
        {
            if (CurrentLicense == null)
                return;

            CurrentLicense.RemoveLicense();
            CurrentLicense = null;
        }

        static void OnUpdateComplete(object sender, UpdateCompleteEventArgs e)
        {
            UpdateComplete?.Invoke(sender, e);
        }
    }
}
