using System;

namespace BriveVik.Easymap.App.Doc.Licenses
{
    /// <summary>
    /// Eine Laufzeit-Lizenz, die ein Add-In beim Erzeugen eines Dokuments mitgibt.
    /// Der Schlüssel wird beim Erzeugen geprüft (<see cref="LicenseItem"/>); ein ungültiger
    /// Schlüssel löst <see cref="InvalidRuntimeLicenseException"/> aus.
    /// </summary>
    public sealed class RuntimeLicenseItem
    {
        private readonly LicenseItem m_License;

        public RuntimeLicenseItem(string licenseName, string licenseCompany, string licenseKey)
        {
            m_License = new LicenseItem(licenseName, licenseCompany, licenseKey);
        }

        public string LicenseName => m_License.LicenseName;

        public string LicenseCompany => m_License.LicenseCompany;

        internal string ExtraData => m_License.ExtraData;
    }
}
