using System;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using BriveVik.Services.Properties;

namespace BriveVik.Services.Licenses.Crypto
{
    /// <summary>
    /// Checks the XML signature of a licence document against the licence public key
    /// (resources LicensePublicKeyModulus and LicensePublicKeyExponent, Base64). Every failure,
    /// including a missing key, is a <see cref="CryptographicException"/>.
    /// </summary>
    internal static class LicenseSignature
    {
        /// <summary>
        /// Loads the document and returns it only when one enveloped signature covers the whole
        /// document and matches the licence public key.
        /// </summary>
        internal static XmlDocument LoadVerified(string xml)
        {
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                throw new CryptographicException("The licence document cannot be read.", ex);
            }

            XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1 || signatures[0].ParentNode != doc.DocumentElement)
            {
                throw new CryptographicException("The licence document is not signed.");
            }

            var signedXml = new SignedXml(doc);
            signedXml.LoadXml((XmlElement)signatures[0]);

            // The one reference must be the whole document, so no unsigned part is read.
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
            {
                throw new CryptographicException("The licence signature does not cover the document.");
            }

            using (RSA key = CreatePublicKey())
            {
                if (!signedXml.CheckSignature(key))
                {
                    throw new CryptographicException("The licence signature is not valid.");
                }
            }

            return doc;
        }

        private static RSA CreatePublicKey()
        {
            string modulus;
            string exponent;
            try
            {
                modulus = Resources.LicensePublicKeyModulus;
                exponent = Resources.LicensePublicKeyExponent;
            }
            catch (MissingManifestResourceException ex)
            {
                throw new CryptographicException("The licence public key is not available.", ex);
            }

            if (string.IsNullOrWhiteSpace(modulus) || string.IsNullOrWhiteSpace(exponent))
            {
                throw new CryptographicException("The licence public key is not available.");
            }

            var parameters = new RSAParameters();
            try
            {
                parameters.Modulus = Convert.FromBase64String(modulus);
                parameters.Exponent = Convert.FromBase64String(exponent);
            }
            catch (FormatException ex)
            {
                throw new CryptographicException("The licence public key cannot be read.", ex);
            }

            RSA rsa = RSA.Create();
            rsa.ImportParameters(parameters);
            return rsa;
        }
    }
}
