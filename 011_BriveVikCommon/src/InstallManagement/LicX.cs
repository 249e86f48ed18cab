using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using BriveVik.Common.LicenseManager;

namespace BriveVik.Common.InstallManagement
{
	/// <summary>
	/// An installed licence file (.licx): the product licences taken from licence key files plus
	/// free properties of the installing program (e.g. the chosen edition):
	/// &lt;LicX&gt;&lt;Property Name Value /&gt;...&lt;License Guid Title&gt;signed key document as
	/// text&lt;/License&gt;...&lt;/LicX&gt;. Only the key documents carry licence data; each is
	/// verified again on load, so a licence file never grants more than its signed keys.
	/// </summary>
	public class LicX
	{
		public LicX()
		{
			Licenses = new List<LicXLicense>();
			Properties = new Dictionary<string, string>();
		}

		public List<LicXLicense> Licenses { get; private set; }

		public Dictionary<string, string> Properties { get; private set; }

		/// <summary>
		/// The licence for the product GUID; null when there is none, or, with onlyValid, when it
		/// is not <see cref="LicXLicense.LicenseValid.Valid"/>.
		/// </summary>
		public LicXLicense GetLicenseForGuid(string guid, bool onlyValid)
		{
			LicXLicense license = Licenses.FirstOrDefault(l => LicXLicense.SameGuid(l.Guid, guid));
			if (license != null && onlyValid && license.IsLicenseValid() != LicXLicense.LicenseValid.Valid)
				return null;

			return license;
		}

		/// <summary>
		/// Reads a licence file; null when the file is not a licence file (no XML or another root).
		/// Throws <see cref="InvalidLicXException"/> when one of its licences is not backed by a
		/// signed key.
		/// </summary>
		public static LicX LoadFromFile(string filename)
		{
			if (string.IsNullOrEmpty(filename))
				throw new ArgumentNullException(nameof(filename));

			XElement root;
			try
			{
				root = XElement.Parse(File.ReadAllText(filename, Encoding.UTF8), LoadOptions.PreserveWhitespace);
			}
			catch (XmlException)
			{
				// A file that is no XML is no licence file either.
				return null;
			}

			if (root.Name.LocalName != "LicX")
				return null;

			LicX licX = new LicX();
			foreach (XElement property in root.Elements("Property"))
			{
				string name = (string)property.Attribute("Name");
				if (!string.IsNullOrEmpty(name))
					licX.Properties[name] = (string)property.Attribute("Value");
			}

			foreach (XElement entry in root.Elements("License"))
			{
				string guid = (string)entry.Attribute("Guid");
				LicXLicense license = LicXLicense.FromSignedKey(entry.Value, guid);
				if (license == null)
					throw new InvalidLicXException("The licence file holds a licence that its key does not grant.");

				license.Title = (string)entry.Attribute("Title");
				licX.Licenses.Add(license);
			}

			return licX;
		}

		public void SaveToFile(string filename)
		{
			XElement root = new XElement("LicX");
			foreach (KeyValuePair<string, string> property in Properties)
			{
				root.Add(new XElement("Property",
					new XAttribute("Name", property.Key),
					new XAttribute("Value", property.Value ?? string.Empty)));
			}

			foreach (LicXLicense license in Licenses)
			{
				XElement entry = new XElement("License", new XAttribute("Guid", license.Guid), new XText(license.SignedKey));
				if (!string.IsNullOrEmpty(license.Title))
					entry.SetAttributeValue("Title", license.Title);
				root.Add(entry);
			}

			File.WriteAllText(filename, root.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
		}
	}
}
