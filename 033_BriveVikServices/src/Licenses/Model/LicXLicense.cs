using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using BriveVik.Services.Licenses.Crypto;

namespace BriveVik.Services.Licenses.Model
{
    /// <summary>
    /// A licence group: the signed licence document (root element &lt;LicX&gt;) issued for one
    /// customer, with its items. An instance exists only for a document whose signature was
    /// verified with the licence public key.
    /// </summary>
    public sealed class LicXLicense
    {
        private LicXLicense()
        {
        }

        /// <summary>
        /// Licence ID the services are called with.
        /// </summary>
        public string ID { get; private set; }

        public string Company { get; private set; }

        public string Name { get; private set; }

        public LicXLicenseMode Mode { get; private set; }

        public IReadOnlyList<LicenseItem> Licenses { get; private set; }

        /// <summary>
        /// The signed document as received, kept to store the licence again.
        /// </summary>
        internal string SignedXml { get; private set; }

        /// <summary>
        /// Finds an item by ID, else by name, ignoring case; null when there is none.
        /// </summary>
        public LicenseItem Find(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            return Licenses.FirstOrDefault(l => string.Equals(l.ID, id, StringComparison.OrdinalIgnoreCase))
                ?? Licenses.FirstOrDefault(l => string.Equals(l.Name, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Verifies the signature of the document and reads it. Throws
        /// <see cref="System.Security.Cryptography.CryptographicException"/> when the document is
        /// not signed with the licence key.
        /// </summary>
        internal static LicXLicense FromSignedXml(string signedXml)
        {
            if (string.IsNullOrWhiteSpace(signedXml))
                throw new System.Security.Cryptography.CryptographicException("Empty licence document.");

            XmlDocument doc = LicenseSignature.LoadVerified(signedXml);

            var root = XElement.Parse(doc.DocumentElement.OuterXml);
            if (root.Name.LocalName != "LicX")
                throw new System.Security.Cryptography.CryptographicException("Not a licence document.");

            var result = new LicXLicense
            {
                ID = (string)root.Attribute("ID"),
                Company = (string)root.Attribute("Company"),
                Name = (string)root.Attribute("Name"),
                SignedXml = signedXml,
            };

            var mode = (string)root.Attribute("Mode");
            if (!string.IsNullOrEmpty(mode) && Enum.TryParse(mode, true, out LicXLicenseMode m))
            {
                result.Mode = m;
            }

            result.Licenses = root.Elements()
                .Where(e => e.Name.LocalName == "License")
                .Select(LicenseItem.FromXml)
                .ToList()
                .AsReadOnly();

            return result;
        }
    }
}
