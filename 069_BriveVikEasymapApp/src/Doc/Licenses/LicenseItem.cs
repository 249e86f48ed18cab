/*
 * Checks a license from a name, a company and a key when the object is built, and keeps the
 * accepted values. A rejected combination throws InvalidRuntimeLicenseException, so an instance
 * only exists for a key that passed. The key is optional hex-encoded extra data followed by an
 * 8-character check value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BriveVik.Easymap.App.Doc.Licenses
{
    /// <summary>
    /// Stellt eine zusätzliche Lizenz dar. Die Prüfung auf Richtigkeit muss vor dem Erstellen der Instanz erfolgen (mit Hilfe des Lizenzgenerators).
    /// </summary>
    public sealed class LicenseItem : MarshalByRefObject
    {
        #region LicenseItem Members

        public LicenseItem(String licenseName, String licenseCompany, String licenseKey)
        {
            // Any rejection throws before a property is set. ValidateLicense assigns LicenseName
            // in lowercase and sets ExtraData, while LicenseCompany keeps the caller's casing.
            ValidateLicense(licenseName, licenseCompany, licenseKey);

            LicenseCompany = licenseCompany;
        }

        #endregion LicenseItem Members

        #region Public Members

        /// <summary>
        /// Der Name, der in der Lizenz verwendet wurde.
        /// </summary>
        public String LicenseName { get; private set; }

        /// <summary>
        /// Die Firma, die in der Lizenz verwendet wurde.
        /// </summary>
        public String LicenseCompany { get; private set; }

        #endregion Public Members

        #region Internal Members

        internal String ExtraData { get; private set; }

        #endregion intern Members

        #region Private Members

        private void ValidateLicense(String licenseName, String licenseCompany, String licenseKey)
        {
            if (String.IsNullOrEmpty(licenseKey) || String.IsNullOrEmpty(licenseName) || String.IsNullOrEmpty(licenseCompany) || (licenseKey.Length < 8))
            {
                throw new InvalidRuntimeLicenseException("License key not valid");
            }

            licenseName = licenseName.ToLowerInvariant();
            licenseCompany = licenseCompany.ToLowerInvariant();

            String userData = "";

            // Everything before the last 8 characters is extra data. In a 12-character key
            // starting "4142", the bytes 0x41 and 0x42 decode to "AB".
            if (licenseKey.Length > 8)
                userData = licenseKey.Substring(0, licenseKey.Length - 8);

            String extraData = "";

            UTF8Encoding utf8 = new UTF8Encoding();

            List<byte> bytes = new List<byte>();

            // Reads two hex digits per byte, and an odd trailing digit is skipped. A non-hex pair
            // makes byte.Parse throw FormatException, not the license exception.
            if (!String.IsNullOrEmpty(userData))
                for (int i = 0; i < userData.Length - 1; i += 2)
                {
                    String byteVal = userData.Substring(i, 2);
                    bytes.Add(byte.Parse(byteVal, NumberStyles.HexNumber));
                }

            extraData = utf8.GetString(bytes.ToArray());

            // The check value is the uppercase hex hash of the lowercased name, the lowercased
            // company, the extra data and a fixed suffix, joined by semicolons. It must equal the
            // key's last 8 characters exactly.
            String validator = String.Format("{0};{1};{2};{3}", licenseName, licenseCompany, extraData, "<license-salt>").GetHashCode().ToString("X");
            String key = licenseKey.Substring(licenseKey.Length - 8);

            if (validator != key)
            {
                throw new InvalidRuntimeLicenseException("License key not valid");
            }

            LicenseName = licenseName;
            ExtraData = extraData;
        }

        #endregion Private Members
    }
}
