using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using BriveVik.Common.InstallManagement;

namespace BriveVik.Common.LicenseManager
{
	/// <summary>
	/// The licence of one product (edition), identified by its GUID, read from a signed licence
	/// key document (.lic file, root &lt;LicKey&gt;, checked by <see cref="LicKeySignature"/>):
	/// &lt;License Guid Company Name Count ValidUntil /&gt; per product. An instance exists only
	/// for a key document whose signature was verified; it keeps that document, so a licence
	/// file (.licx) that stores it can be verified again on every load.
	/// </summary>
	public class LicXLicense
	{
		/// <summary>
		/// Result of <see cref="IsLicenseValid"/>.
		/// </summary>
		public enum LicenseValid
		{
			/// <summary>The key grants no seat of the product.</summary>
			NoLicense = 0,
			/// <summary>The licence may be used.</summary>
			Valid = 1,
			/// <summary>The licence ran out (ValidUntil lies before today).</summary>
			Expired = 2,
		}

		private LicXLicense()
		{
		}

		/// <summary>GUID of the product the licence is for.</summary>
		public string Guid { get; private set; }

		/// <summary>Display name of the product, set by the program that installs the licence.</summary>
		public string Title { get; set; }

		public string Company { get; private set; }

		public string Name { get; private set; }

		/// <summary>Number of seats.</summary>
		public int Count { get; private set; }

		/// <summary>Last day the licence may be used; null for no limit.</summary>
		public DateTime? ValidUntil { get; private set; }

		/// <summary>The verified key document the licence was read from.</summary>
		internal string SignedKey { get; private set; }

		/// <summary>
		/// Reads the licence for the product GUID from a licence key file; null when the key holds
		/// no licence for it. Throws <see cref="InvalidLicXException"/> when the file is not a key
		/// document signed with the licence key.
		/// </summary>
		public static LicXLicense FromLicFile(string filename, string guid)
		{
			if (string.IsNullOrEmpty(filename))
				throw new ArgumentNullException(nameof(filename));

			return FromSignedKey(File.ReadAllText(filename, Encoding.UTF8), guid);
		}

		/// <summary>
		/// Verifies the key document and reads the licence for the product GUID from it; null when
		/// it holds none.
		/// </summary>
		internal static LicXLicense FromSignedKey(string signedKey, string guid)
		{
			if (string.IsNullOrEmpty(guid))
				throw new ArgumentNullException(nameof(guid));

			XmlDocument doc;
			try
			{
				doc = LicKeySignature.LoadVerified(signedKey ?? string.Empty);
			}
			catch (CryptographicException ex)
			{
				throw new InvalidLicXException(ex.Message, ex);
			}

			XElement root = XElement.Parse(doc.DocumentElement.OuterXml);
			if (root.Name.LocalName != "LicKey")
				throw new InvalidLicXException("Die Datei ist kein Lizenzschlüssel.");

			XElement entry = root.Elements()
				.Where(e => e.Name.LocalName == "License")
				.FirstOrDefault(e => SameGuid((string)e.Attribute("Guid"), guid));
			if (entry == null)
				return null;

			LicXLicense license = new LicXLicense();
			license.Guid = (string)entry.Attribute("Guid");
			license.Company = (string)entry.Attribute("Company");
			license.Name = (string)entry.Attribute("Name");
			license.SignedKey = signedKey;
			try
			{
				string count = (string)entry.Attribute("Count");
				license.Count = string.IsNullOrEmpty(count) ? 0 : XmlConvert.ToInt32(count);

				string validUntil = (string)entry.Attribute("ValidUntil");
				if (!string.IsNullOrEmpty(validUntil))
					license.ValidUntil = DateTime.ParseExact(validUntil, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new InvalidLicXException("Der Lizenzschlüssel kann nicht gelesen werden.", ex);
			}
			catch (OverflowException ex)
			{
				throw new InvalidLicXException("Der Lizenzschlüssel kann nicht gelesen werden.", ex);
			}

			return license;
		}

		/// <summary>
		/// NoLicense without a seat, Expired after ValidUntil, else Valid.
		/// </summary>
		public LicenseValid IsLicenseValid()
		{
			if (Count <= 0)
				return LicenseValid.NoLicense;

			if (ValidUntil.HasValue && ValidUntil.Value.Date < DateTime.Today)
				return LicenseValid.Expired;

			return LicenseValid.Valid;
		}

		/// <summary>
		/// Checks the licence against the key file it is installed from: the file must be a signed
		/// key holding this very licence for the product, and the licence must grant a seat.
		/// Throws <see cref="InvalidLicXException"/> otherwise.
		/// </summary>
		public void ValidateLicense(string licFilePath)
		{
			LicXLicense fromKey = FromLicFile(licFilePath, Guid);
			if (fromKey == null || !string.Equals(fromKey.SignedKey, SignedKey, StringComparison.Ordinal))
				throw new InvalidLicXException(string.Format(CultureInfo.CurrentCulture, "Der Lizenzschlüssel '{0}' enthält keine Lizenz für {1}.", licFilePath, Title ?? Guid));

			if (IsLicenseValid() == LicenseValid.NoLicense)
				throw new InvalidLicXException(string.Format(CultureInfo.CurrentCulture, "Der Lizenzschlüssel '{0}' gewährt keine Lizenz für {1}.", licFilePath, Title ?? Guid));
		}

		internal static bool SameGuid(string a, string b)
		{
			global::System.Guid ga;
			global::System.Guid gb;
			if (global::System.Guid.TryParse(a, out ga) && global::System.Guid.TryParse(b, out gb))
				return ga == gb;

			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
