using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Model;
using System;
using System.Threading.Tasks;

namespace BriveVik.Services.Licenses
{
    /// <summary>
    /// Options for one license load; a new instance always starts with the "default" prefix, so
    /// settings lookup never gets a null prefix unless a caller sets one.
    /// </summary>
    public class LoadLicenseArgs
    {
        public LoadLicenseArgs()
        {
            // Default prefix; callers override it to load a different settings set.
            LicensePrefix = "default";
        }

        /////// Update YES/NO
        /// <summary>
        /// ref of running updateLicenseAsync task (to check if already running)
        /// </summary>
        public Task<LicXLicense> UpdateCompletionTask { get; set; }
        /// <summary>
        /// EventHandler will be execute as soon as update is done (successful or not)
        /// </summary>
        public EventHandler<UpdateCompleteEventArgs> UpdateCompleteHandler { get; set; }

        /// <summary>
		/// decides whether an update is forced for the given license
		/// </summary>
		public Func<License, bool> ShouldForceUpdate { get; set; }
        /// <summary>
		/// For testing Proxy-Update
		/// </summary>
		public bool UpdateTriggered { get; set; }

        ///// Identity
        /// <summary>
        /// License Prefix used to load the right settings from reg/file/config
        /// </summary>
        public string LicensePrefix { get; set; }
    }
}
