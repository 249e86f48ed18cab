/*
 * Serializes OData credentials as four XML attributes, encrypting Password with SimpleEncryption
 * on write and decrypting it on read. ReadXml and WriteXml must stay symmetric: both pass the same
 * extra arguments, formatting option and UTF-8 encoding, or stored passwords can no longer be read
 * back.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

using BriveVik.Common.Logging;
using BriveVik.Common.Encryption;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Providers.OData.OData
{
	public class ODataCredentials : IXmlSerializable
	{
		#region IXmlSerializable Members
		public ODataAuthenticationMode Mode { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string Domain { get; set; }

		public XmlSchema GetSchema()
		{
			// No schema is supplied, so serialization relies only on ReadXml and WriteXml.
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var help = new LTXmlReaderHelper(reader);
			Mode = (ODataAuthenticationMode)help.GetAttribute("Mode", Mode);
			Username = help.GetAttribute("Username", Username);
			// If decryption throws, the error is traced and reported and Password keeps the value
			// it had before ReadXml, so loading goes on with the remaining attributes.
			try { Password = SimpleEncryption.Decrypt(help.GetAttribute("Password", Password), "<encryption-password>", "ODataProvider", FormattingOptions.None, Encoding.UTF8); }
			catch (Exception ex) { TraceHelper.TraceAndReportError(ex, true, true); }
			Domain = help.GetAttribute("Domain", Domain);
			help.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			var help = new LTXmlWriterHelper(writer);
			help.WriteAttributeString("Mode", Mode);
			help.WriteAttributeString("Username", Username);
			help.WriteAttributeString("Password", SimpleEncryption.Encrypt(Password, "<encryption-password>", "ODataProvider", FormattingOptions.None, Encoding.UTF8));
			help.WriteAttributeString("Domain", Domain);
		}

		#endregion
	}
}
