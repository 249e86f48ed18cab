/*
 * Carries the license and its new LicXLicense group to handlers of a finished update.
 */
using BriveVik.Services.Licenses.Model;
using System;

namespace BriveVik.Services.Licenses
{
    public class UpdateCompleteEventArgs : EventArgs
    {
        public License License { get; set; }

        public LicXLicense NewLicenseGroup { get; set; }
    }
}
