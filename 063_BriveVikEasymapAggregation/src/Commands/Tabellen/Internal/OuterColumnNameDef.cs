/*
 * Records one result column by its origin (innermost column name, source item and data type)
 * together with the outer name given to it, and round-trips these as XML attributes.
 * EqualsExceptName matches two records by origin alone, so a rebuilt column can get its earlier
 * outer name back.
 */
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	[DebuggerDisplay("InnermostColumnName={InnermostColumnName}, SourceItemName={SourceItemName}, ColumnDataType={ColumnDataType.Name}, Type = {GetType()}")]
	public class OuterColumnNameDef : IXmlSerializable
	{
		public string InnermostColumnName { get; set; }

		public string SourceItemName { get; set; }

		public Type ColumnDataType { get; set; }

		public string OuterColumnName { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Current values serve as defaults for missing attributes, and ReadElements consumes the
		/// rest of the element.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
			InnermostColumnName = lTXmlReaderHelper.GetAttribute("InnermostColumnName", InnermostColumnName);
			SourceItemName = lTXmlReaderHelper.GetAttribute("SourceItemName", SourceItemName);
			ColumnDataType = lTXmlReaderHelper.GetAttribute("ColumnDataType", ColumnDataType);
			OuterColumnName = lTXmlReaderHelper.GetAttribute("OuterColumnName", OuterColumnName);
			lTXmlReaderHelper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
			lTXmlWriterHelper.WriteAttributeString("InnermostColumnName", InnermostColumnName);
			lTXmlWriterHelper.WriteAttributeString("SourceItemName", SourceItemName);
			lTXmlWriterHelper.WriteAttributeString("ColumnDataType", ColumnDataType);
			lTXmlWriterHelper.WriteAttributeString("OuterColumnName", OuterColumnName);
			lTXmlWriterHelper.WriteBaseClass(null);
		}

		/// <summary>
		/// Compares the data type, the innermost column name and the source item, and ignores
		/// OuterColumnName; the strings are compared ordinally. A null argument on either side
		/// throws ArgumentNullException.
		/// </summary>
		public static bool EqualsExceptName(OuterColumnNameDef ocn1, OuterColumnNameDef ocn2)
		{
			if (ocn1 == null || ocn2 == null)
			{
				throw new ArgumentNullException();
			}
			if (ocn1.ColumnDataType != ocn2.ColumnDataType)
			{
				return false;
			}
			if (ocn1.InnermostColumnName != ocn2.InnermostColumnName)
			{
				return false;
			}
			if (ocn1.SourceItemName != ocn2.SourceItemName)
			{
				return false;
			}
			return true;
		}
	}
}
