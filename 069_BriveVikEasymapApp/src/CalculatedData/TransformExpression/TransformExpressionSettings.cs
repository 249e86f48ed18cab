/*
 * Holds the settings of a transformation column and stores them as XML attributes. ReadXml falls
 * back to the current values for missing column tags and target. Projections are written in their
 * semicolon-separated form and read back through format autodetection.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Projection;

namespace BriveVik.Easymap.App.CalculatedData.TransformExpression
{
	/// <summary>
	/// Settings of a coordinate transformation column: the source columns (as tags), the source and
	/// target coordinate systems and which value the column shows.
	/// </summary>
	public class TransformExpressionSettings : IXmlSerializable
	{
		public SpatialReference SourceProjection { get; set; }

		public SpatialReference TargetProjection { get; set; }

		public ProjectionColumnTarget Target { get; set; }

		public string XColumnTag { get; set; }

		public string YColumnTag { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The current value is the default, so a missing attribute leaves the property as it
			// was.
			XColumnTag = helper.GetAttribute("XColumnTag", XColumnTag);
			YColumnTag = helper.GetAttribute("YColumnTag", YColumnTag);
			Target = helper.GetEnumValue("Target", Target);
			// A null default distinguishes a missing attribute from one that is present, so a
			// missing projection reads back as null.
			string src = helper.GetAttribute("SourceProjection", (string)null);
			string dst = helper.GetAttribute("TargetProjection", (string)null);
			SourceProjection = src == null ? null : SpatialReference.FromStringAutodetectFormat(src);
			TargetProjection = dst == null ? null : SpatialReference.FromStringAutodetectFormat(dst);
			// Reads on through any child elements; no handler is registered, so none of them sets
			// anything.
			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("XColumnTag", XColumnTag);
			helper.WriteAttributeString("YColumnTag", YColumnTag);
			helper.WriteEnumValue("Target", Target);
			// A null projection is left out rather than written empty, which ReadXml turns back
			// into null.
			if (SourceProjection != null)
				helper.WriteAttributeString("SourceProjection", SourceProjection.SemicolonSeparatedString);
			if (TargetProjection != null)
				helper.WriteAttributeString("TargetProjection", TargetProjection.SemicolonSeparatedString);
		}
	}
}
