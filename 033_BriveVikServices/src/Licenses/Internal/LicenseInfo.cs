using System;
using BriveVik.Services.Licenses.Enums;
using BriveVik.Services.Licenses.Model;

namespace BriveVik.Services.Licenses.Internal
{
    /// <summary>
    /// A loaded licence: the verified licence group plus where it is kept.
    /// </summary>
    public sealed class LicenseInfo
    {
        internal LicenseInfo()
        {
        }

        /// <summary>
        /// Licence ID the services are called with.
        /// </summary>
        public string ID { get; internal set; }

        /// <summary>
        /// Shared folder of a network licence (licence file and lock files); null for a licence
        /// of this machine.
        /// </summary>
        public string NetworkPath { get; internal set; }

        public LicXLicense LicXLicense { get; set; }

        public bool HasLicXLicense
        {
            get { return LicXLicense != null; }
        }

        /// <summary>
        /// Time (UTC) the licence group was last fetched or renewed.
        /// </summary>
        public DateTime Timestamp { get; set; }

        public LicenseSource Source { get; internal set; }

        /// <summary>
        /// Serial the licence was activated with; renewals ask the server for it.
        /// </summary>
        internal string Serial { get; set; }

        /// <summary>
        /// Prefix the licence is stored under.
        /// </summary>
        internal string Prefix { get; set; }

        /// <summary>
        /// Licence file on the network path, read again on every load.
        /// </summary>
        internal string NetworkFile { get; set; }
    }
}
