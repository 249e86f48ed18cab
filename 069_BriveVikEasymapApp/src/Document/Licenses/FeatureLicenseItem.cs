/*
 * Builds feature license entries either from a server-issued license or from an offline serial
 * key. A serial has three or four dash-separated tokens: a licensee hash, a hex day count,
 * optional hex-encoded UTF-8 extra data, and a CRC32 checksum. The checksum covers the lowercased
 * tokens, the feature name and a fixed suffix. A serial whose checksum does not match is rejected
 * by exception, while expiry and company match are reported through Valid and CompanyValid
 * instead.
 */
using BriveVik.Common.IO;
using BriveVik.Services.Licenses.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BriveVik.Easymap.App.Document.Licenses
{
    // Internal license item
    public sealed class FeatureLicenseItem
    {
        private FeatureLicenseItem()
        {
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public DateTime Timeout { get; private set; }

        public string ExtraData { get; private set; }

        public string SerialNumber { get; private set; }

        public bool CompanyValid { get; private set; }

        public bool Valid { get; private set; }

        public static FeatureLicenseItem FromServerLicense(LicenseItem license)
        {
            // Invalid or missing server licenses yield null instead of an item, so callers must
            // check for null.
            if (license == null || !license.IsValid) return null;

            var result = new FeatureLicenseItem();
            result.Name = license.Name;
            result.Valid = license.IsValid;
            result.CompanyValid = license.IsValid;
            if (license.ValidUntil.HasValue)
            { 
                result.Timeout = license.ValidUntil.Value;
            }
            else
            { 
                // A license with no end date never expires.
                result.Timeout = DateTime.MaxValue;
            }

            return result;
        }

        public static FeatureLicenseItem FromSerial(string featureName, string serial, string company = null)
        {
            if (string.IsNullOrEmpty(serial) || string.IsNullOrEmpty(featureName))
            {
                throw new InvalidFeatureLicenseException();
            }

            // Lowercased so that any casing of the feature name gives the same checksum; the
            // stored Name is also lowercase.
            featureName = featureName.ToLowerInvariant();
            if (!string.IsNullOrEmpty(company))
            {
                // Reduces the company to the same eight-digit hex hash that the first serial token
                // must equal for CompanyValid to be true.
                company = ComputeHash(company.Trim().ToLowerInvariant());
            }

            serial = serial.Trim();

            var tokens = serial.Split('-');
            if (tokens.Length != 3 && tokens.Length != 4)
            {
                throw new InvalidFeatureLicenseException();
            }

            var licensedPerson = tokens[0];
            var expirationDateString = tokens[1];
            // with 4 tokens, token[2] holds the hex extra data
            var extraData = string.Empty;
            var checksum = tokens[2];

            // Schlüssel ist XXX-MMMM-CCCCCCCC bzw XXX-MMMM-BBBBBBBB-CCCCCCCC
            //  B ist String Bytes als Zeichenfolge in hexadezimaler Schreibweise
            if (tokens.Length == 4)
            {
                extraData = tokens[2];
                checksum = tokens[3];
            }
            
            string hash_licensed = ComputeHash(string.Format("{0};{1};{2};{3};LICENSE_SALT_PLACEHOLDER",
                licensedPerson.ToLowerInvariant(),
                expirationDateString.ToLowerInvariant(), 
                extraData.ToLowerInvariant(), 
                featureName));

            // ComputeHash yields uppercase hex and the token is not case-folded, so a checksum
            // written in lowercase fails this comparison.
            if (hash_licensed != checksum) // String override operator==
            {
                // Ungültiger Schlüssel
                throw new InvalidFeatureLicenseException("Invalid license key");
            }

            var extra_data_string = "";
            // convert byte hex string to byte array
            if (!string.IsNullOrEmpty(extraData))
            {
                IList<byte> array = new List<byte>();
                if (!string.IsNullOrEmpty(extraData))
                {
                    // Reads two hex digits per byte. For example, "4142" gives bytes 0x41 and
                    // 0x42, which decode as UTF-8 to "AB". An odd trailing digit is ignored, and a
                    // non-hex pair throws FormatException.
                    for (int i = 0; i < extraData.Length-1; i += 2)
                    {
                        var charsTmp = extraData.Substring(i, 2);
                        array.Add(byte.Parse(charsTmp, System.Globalization.NumberStyles.HexNumber));
                    }
                }

                UTF8Encoding enc = new UTF8Encoding();
                extra_data_string = enc.GetString(array.ToArray());
            }
            // decode timeout
            int timeout = int.Parse(expirationDateString, System.Globalization.NumberStyles.HexNumber);
            DateTime timeoutD = DateTime.MaxValue;
            if (timeout != 0)
            {
                // Tage seit 01. Januar 2000
                timeoutD = new DateTime(2000, 1, 1) + TimeSpan.FromDays((double)timeout);
            }

            var result = new FeatureLicenseItem() 
            {
                Name = featureName, 
                Timeout = timeoutD,
                ExtraData = extra_data_string,
                SerialNumber = serial,
            };
            // Expiry is compared with today's date, so the license is still valid on its last day.
            result.Valid = timeoutD >= DateTime.Today;
            // Without a company argument this is false, because no token is null.
            result.CompanyValid = licensedPerson == company;

            return result;
        }

        /// <summary>
        /// Formats the CRC32 value as exactly eight uppercase hex digits, the form that serial
        /// checksums and licensee tokens are compared against.
        /// </summary>
        private static string ComputeHash(string value)
        {
            CRC32 calculator = new CRC32();
            // calculate hash
            var hashBytes = calculator.ComputeChecksum(value);
            return hashBytes.ToString("X8");
        }
    }
}
