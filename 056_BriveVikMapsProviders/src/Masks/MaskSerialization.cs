/*
 * Writes and reads an IMaskable's mask as XML through the LT helpers, using the "MaskObject"
 * element. PrepareReadMask must be registered before reading so that a "Mask" element is caught by
 * a setter. That setter wraps the element's polypolygon in a CompatibilityMask.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common.Xml;

using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry;

namespace BriveVik.Maps.Providers.Masks
{
	public class MaskSerialization
	{
		public static void WriteMask(IMaskable m, LTXmlWriterHelper ltWriter)
		{
			// A null mask writes no element at all.
			if (m.Mask != null)
			{
				ltWriter.Write("MaskObject", (IXmlSerializable) m.Mask, (LTXmlWriterHelper.WriteOptions) null);
			}
		}

		public static void PrepareReadMask(IMaskable m, LTXmlReaderHelper ltReader)
		{
			var update = new _MaskSetter();
			update.Object = m;
			ltReader.AddCustomHandler("Mask", new XmlReaderDelegate(update.ReadMask));
		}

		public static void ReadMask(IMaskable m, LTXmlReaderHelper ltReader)
		{
			if (m.Mask == null) // so masks can be connected or disconnected after they've been assigned
			{
				m.Mask = (IMask) ltReader.Read("MaskObject", (IXmlSerializable) m.Mask);
			}
		}

		class _MaskSetter
		{
			public IMaskable Object;
			
			public void ReadMask(XmlReader reader)
			{
				// A null polypolygon clears the mask. Otherwise the polygon is wrapped with a null
				// spatial reference.
				PolyPolygonF vectorMaskInformation = PolygonSerializer.Instance.ReadPolyPolygon(reader);
				if (vectorMaskInformation == null)
				{
					Object.Mask = null;
					return;
				}
				Object.Mask = new CompatibilityMask(vectorMaskInformation);
			}
		}
	}

	// helper class for deserializing pre mask classes
	public class CompatibilityMask : SimpleMask
	{
		public CompatibilityMask()
		{}
	
		public CompatibilityMask(PolyPolygonF poly) : base(poly, (BriveVik.Projection.SpatialReference) null)
		{}
	}
}
