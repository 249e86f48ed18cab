using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.CalculatedData.IterationColumnExpression
{
	/// <summary>
	/// Settings of an iteration column: the column report (by name and caption) whose current
	/// column it shows, and the type of the shown values.
	/// </summary>
	public class IterationColumnSettings : IXmlSerializable
	{
		public string ReportComponentName { get; set; }

		public string ReportComponentCaption { get; set; }

		public IterationColumnDataType DataType { get; set; } = IterationColumnDataType.tString;

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			ReportComponentName = helper.GetAttribute("ReportComponentName", ReportComponentName);
			ReportComponentCaption = helper.GetAttribute("ReportComponentCaption", ReportComponentCaption);
			DataType = helper.GetEnumValue("DataType", DataType);
			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("ReportComponentName", ReportComponentName);
			helper.WriteAttributeString("ReportComponentCaption", ReportComponentCaption);
			helper.WriteEnumValue("DataType", DataType);
		}
	}
}
