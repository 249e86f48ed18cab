/*
 * Holds only a line dash style for a value class, with Solid as the default. The style is saved to
 * XML as a single enum value named "CombinedPenStyle". Clone, Equals and GetHashCode all use only
 * this style, so two instances with the same style count as equal.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Strichlierung als CustomTag einer Werteklasse (Linienfärbungen, Graphanalysen): nur der
	/// Linienstil, ohne Farbe und Breite, die aus den anderen Aspekten der Klassifizierung kommen.
	/// </summary>
	public class EditableLineStyle : IXmlSerializable, ICloneable
	{
		public static EditableLineStyle DefaultInstance = new EditableLineStyle();

		public EditableLineStyle()
		{
		}

		public EditableLineStyle(GeographicCombinedPenStyle style)
		{
			m_style = style;
		}

		GeographicCombinedPenStyle m_style = GeographicCombinedPenStyle.Solid;

		public GeographicCombinedPenStyle CombinedPenStyle
		{
			get { return m_style; }
			set { m_style = value; }
		}

		#region IXmlSerializable Member

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			// The current style is passed as the fallback, so a document without the value keeps
			// the style already set.
			this.CombinedPenStyle = xml.GetEnumValue("CombinedPenStyle", this.CombinedPenStyle);
			xml.ReadElements();
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteEnumValue("CombinedPenStyle", this.CombinedPenStyle);
		}

		#endregion

		public object Clone()
		{
			return new EditableLineStyle(m_style);
		}

		public override bool Equals(object obj)
		{
			EditableLineStyle other = obj as EditableLineStyle;
			return other != null && other.m_style == m_style;
		}

		/// <summary>
		/// The hash uses only m_style, the same field Equals compares, so equal instances hash
		/// alike.
		/// </summary>
		public override int GetHashCode()
		{
			return m_style.GetHashCode();
		}

		public override string ToString()
		{
			return m_style.ToString();
		}
	}
}
