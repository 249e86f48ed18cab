/*
 * Adds AddStatusInfo to plain XmlReader instances by wrapping them in a reader helper.
 */
using System.Xml;


namespace BriveVik.Common.Xml
{
	public static class XmlReaderExtensions
	{
		public static void AddStatusInfo(this XmlReader reader, XmlStatusInfoType type, string title, string message) {
			var readerHelper = new LTXmlReaderHelper(reader);
			readerHelper.AddStatusInfo(type, title, message);
		}
	}
}
