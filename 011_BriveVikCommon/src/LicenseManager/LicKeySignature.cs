using System;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace BriveVik.Common.LicenseManager
{
	/// <summary>
	/// Checks the enveloped XML signature of a licence key document against the product's
	/// licence public key: the resources LicensePublicKeyModulus and LicensePublicKeyExponent
	/// (Base64) of BriveVik.Services.Properties.Resources, built into the same assembly. Every
	/// failure, a missing key included, is a <see cref="CryptographicException"/>.
	/// </summary>
	internal static class LicKeySignature
	{
		private const string KeyResources = "BriveVik.Services.Properties.Resources";

		/// <summary>
		/// Loads the document and returns it only when one enveloped signature covers the whole
		/// document and matches the licence public key.
		/// </summary>
		internal static XmlDocument LoadVerified(string xml)
		{
			XmlDocument doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException ex)
			{
				throw new CryptographicException("Der Lizenzschlüssel kann nicht gelesen werden.", ex);
			}

			XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
			if (signatures.Count != 1 || signatures[0].ParentNode != doc.DocumentElement)
				throw new CryptographicException("Der Lizenzschlüssel ist nicht signiert.");

			SignedXml signedXml = new SignedXml(doc);
			signedXml.LoadXml((XmlElement)signatures[0]);

			// The one reference must be the whole document, so no unsigned part is read.
			if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
				throw new CryptographicException("Die Signatur des Lizenzschlüssels umfasst nicht die ganze Datei.");

			using (RSA key = CreatePublicKey())
			{
				if (!signedXml.CheckSignature(key))
					throw new CryptographicException("Die Signatur des Lizenzschlüssels ist ungültig.");
			}

			return doc;
		}

		private static RSA CreatePublicKey()
		{
			string modulus;
			string exponent;
			try
			{
				ResourceManager resources = new ResourceManager(KeyResources, typeof(LicKeySignature).Assembly);
				modulus = resources.GetString("LicensePublicKeyModulus");
				exponent = resources.GetString("LicensePublicKeyExponent");
			}
			catch (MissingManifestResourceException ex)
			{
				throw new CryptographicException("Der öffentliche Lizenzschlüssel ist nicht verfügbar.", ex);
			}

			if (string.IsNullOrWhiteSpace(modulus) || string.IsNullOrWhiteSpace(exponent))
				throw new CryptographicException("Der öffentliche Lizenzschlüssel ist nicht verfügbar.");

			RSAParameters parameters = new RSAParameters();
			try
			{
				parameters.Modulus = Convert.FromBase64String(modulus);
				parameters.Exponent = Convert.FromBase64String(exponent);
			}
			catch (FormatException ex)
			{
				throw new CryptographicException("Der öffentliche Lizenzschlüssel kann nicht gelesen werden.", ex);
			}

			RSA rsa = RSA.Create();
			rsa.ImportParameters(parameters);
			return rsa;
		}
	}
}
