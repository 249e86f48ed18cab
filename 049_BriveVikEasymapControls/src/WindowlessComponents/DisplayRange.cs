using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	/// <summary>
	/// One scale interval with a scale factor; read and written as attributes only.
	/// </summary>
	public class DisplayRange : IXmlSerializable
	{
		public DisplayRange()
		{
			ScaleFactor = 1f;
			RangeFrom = 0;
			// The defaults cover scale denominators from 0 to 5000000, with a factor of 1 meaning
			// no scaling.
			RangeTo = 5000000;
		}

		public int RangeFrom { get; set; }
		public int RangeTo { get; set; }

		/// <summary>
		/// Diese Eigenschaft wirkt nicht im DisplayRangeSettings des LTGeographicLayer
		/// (ValueRangeSettings), da dort die Ebene in Abhängigkeit der Maßstabszahl 
		/// einzeln ein, aus- und einblendet.
		/// Bei Ebenen die zusammengedrückt oder gestreckt werden sollen muss die
		/// Zellengrösse explicit angegeben werden.
		/// 
		/// Beispiel: Die Gemeinden sollen in einem großen Maßstab grösser dargestellt werden
		/// als die Zahl kleinerer Maßstäbe. LTWindowlessComponent kann mit
		/// der Eigenschaft UsingMapSclaaeDependentCellSize ein Skalieren in
		/// Abhängigkeit der Maßstabszahl aktivieren.
		/// </summary>
		public float ScaleFactor { get; set; }

		#region IXmlSerializable Member

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			RangeFrom = helper.GetAttribute("RangeFrom", RangeFrom);
			RangeTo = helper.GetAttribute("RangeTo", RangeTo);
			ScaleFactor = helper.GetAttribute("ScaleFactor", ScaleFactor);
			
			// This reads past any child elements with no handler, so the reader ends after this
			// element.
			helper.ReadElements((XmlReaderDelegate)null);
		}
		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("RangeFrom", RangeFrom);
			helper.WriteAttributeString("RangeTo", RangeTo);
			helper.WriteAttributeString("ScaleFactor", ScaleFactor);
		}
		#endregion
	}
}
