/*
 * Holds placement state for one symbol: a center (Mittelpunkt), a reference point (Bezugspunkt),
 * an arrow flag, a labelling anchor and a key, and reads and writes them as XML attributes.
 * InvalidPoint, float.MinValue on both axes, marks a point as unset. Reading also maps
 * float.MaxValue reference coordinates to unset and derives BezugspunktIsInvalid from the result.
 * A projection change transforms a set center and discards the reference point.
 */
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Projection;

using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Maps.Analysis.Layers
{
	[DebuggerDisplay("Key = {Key}, Mittelpunkt = {Mittelpunkt}, Type={GetType()}")]
	internal class SymbolicObjectState : IXmlSerializable
	{
		public SymbolicObjectState()
		{
			Mittelpunkt     = new PointF(InvalidPoint.X, InvalidPoint.Y);
			Bezugspunkt     = new PointF(InvalidPoint.X, InvalidPoint.Y);
			LabellingAnchor = AnchorStylesExt.Default;
			BezugspunktIsInvalid = false;
		}

		public PointF Mittelpunkt
		{
			get;
			set;
		}
		/// <summary>
		/// The point counts as set if either coordinate differs from the sentinel, so
		/// (float.MinValue, 3) is set.
		/// </summary>
		public bool IstMittelpunktGesetzt()
		{
			if (Mittelpunkt.X != InvalidPoint.X)
				return true;
			else
				return Mittelpunkt.Y != InvalidPoint.Y;
		}
		
		public PointF Bezugspunkt
		{
			get;
			set;
		}
		public bool IstBezugspunktGesetzt( )
		{
			if (Bezugspunkt.X != InvalidPoint.X)
				return true;
			else
				return Bezugspunkt.Y != InvalidPoint.Y;
		}

        public bool ShowArrow
		{
			get;
			set;
		}
		
		public string Key
		{
			get;
			set;
		}

		public AnchorStylesExt LabellingAnchor
		{
			get;set;
		}

		internal bool BezugspunktIsInvalid
		{
			get;set;
		}

		public void ResetLocation()
		{
			Mittelpunkt = new PointF(InvalidPoint.X, InvalidPoint.Y);
			Bezugspunkt = new PointF(InvalidPoint.X, InvalidPoint.Y);
			BezugspunktIsInvalid = false;
		}

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>
		/// The constructor, ResetLocation and ReadXml all build unset points from these
		/// coordinates.
		/// </summary>
		public static PointF InvalidPoint = new PointF(float.MinValue, float.MinValue);


		public void ReadXml(System.Xml.XmlReader reader)
		{

			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			Key = h.GetAttribute("Key", Key);
			float x, y;
			x = h.GetAttribute("X", InvalidPoint.X);
			y = h.GetAttribute("Y", InvalidPoint.Y);
			Mittelpunkt  = new PointF(x, y);
			ShowArrow = h.GetAttribute("A", ShowArrow);
			LabellingAnchor = h.GetEnumValue("LP", AnchorStylesExt.Default);

			x = h.GetAttribute("BX", InvalidPoint.X);
			y = h.GetAttribute("BY", InvalidPoint.Y); 
			// float.MaxValue is also read as unset, so either extreme comes back as InvalidPoint.
			if (x == float.MaxValue   )
				x = InvalidPoint.X;
			if (y == float.MaxValue)
				y = InvalidPoint.Y;

			Bezugspunkt = new PointF(x, y);
			// True only when both reference coordinates end at the sentinel, as happens after
			// ChangeProjection is followed by a write and a read.
			BezugspunktIsInvalid =  x == InvalidPoint.X && y  == InvalidPoint.Y;

			h.ReadElements(null);
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			var h = new LTXmlWriterHelper(writer);
			h.WriteAttributeString("Key", Key);
			h.WriteAttributeString("X", Mittelpunkt.X);
			h.WriteAttributeString("Y", Mittelpunkt.Y);
			h.WriteAttributeString("A", ShowArrow);

			// The anchor is written only when it is not Default, which matches the Default
			// fallback in ReadXml.
			if (LabellingAnchor != AnchorStylesExt.Default)
				h.WriteEnumValue<AnchorStylesExt>("LP", LabellingAnchor);

			 h.WriteAttributeString("BX", Bezugspunkt.X);
			 h.WriteAttributeString("BY", Bezugspunkt.Y);
			 h.WriteBaseClass(null); //might be null
		}

		#endregion


		public void ChangeProjection(Projection.Projection transformation)
		{

			if (IstMittelpunktGesetzt())
				Mittelpunkt = transformation.Transform(Mittelpunkt);

			// Unlike the center, the reference point is not transformed: it is reset to the
			// sentinel and flagged invalid.
			BezugspunktIsInvalid = true;
			Bezugspunkt = new PointF(InvalidPoint.X, InvalidPoint.Y);

		}
	}
}
