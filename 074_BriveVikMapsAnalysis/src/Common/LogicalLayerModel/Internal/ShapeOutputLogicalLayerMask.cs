/*
 * Builds and persists a mask that restricts a logical layer to a chosen set of element keys.
 * Create unions the shapes of those elements into one outline and pairs it with a list filter of
 * the keys. IsLogicalContained later asks whether an element index belongs to the mask that the
 * same layer defined. The layer's GUID is stored and written to XML, so a mask that is read back
 * can still be matched to its source layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel.Internal
{
	class ShapeOutputLogicalLayerMask : ElementFilterMask
    {
		ShapeOutputLogicalLayerMask()
		{
		}

		public Guid DefinedByLayerGuid
		{ get; set; }

		public static ShapeOutputLogicalLayerMask Create(ShapeOutputLogicalLayer layer, IEnumerable<object> keys)
		{
			if (layer == null)
			{
				throw new ArgumentNullException("layer");
			}
			if (keys == null)
			{
				throw new ArgumentNullException("keys");
			}

			var mask = new ShapeOutputLogicalLayerMask();
			mask.Mask = CreateMask(layer, keys);
			mask.ProjectionSettings = layer.ProjectionSettings;
			mask.ElementFilter = new ListElementFilter2(keys, typeof(object));
			mask.DefinedByLayerGuid = layer.UniqueID;
			// The description combines the number of chosen keys, the layer's element count and
			// its short entity name.
			mask.Description = string.Format(
				"{0} von {1} {2}",
				keys.Count(),
				layer.Elements.Count,
				layer.GetEntityName(EntityNameArgs.ShortName));
			mask.DefinedBy = layer.ToString();
				
			return mask;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			DefinedByLayerGuid = xml.GetAttribute("DefinedByLayerGuid", DefinedByLayerGuid);
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("DefinedByLayerGuid", DefinedByLayerGuid);
			xml.WriteBaseClass(base.WriteXml);
		}

        private static PolyPolygonF CreateMask(ShapeOutputLogicalLayer layer, IEnumerable<object> keys)
        {
        	List<PolyPolygonF> lst = new List<PolyPolygonF>();
			foreach(var id in keys)
			{
				// Keys without an element, and elements with no shape or an empty shape, add
				// nothing; if none remain, the mask outline is null.
				var elem = layer.Elements[id];
				if (elem != null)
				{
					var shape = elem.Shape;
					if (shape != null && !shape.IsEmpty)
					{
						lst.Add(shape);
					}
				}
			}
			if (lst.Count == 0)
			{
				return null;
			}

			var pp = PolyPolygonF.Union(lst.ToArray());
			return pp;
        }

        public static bool IsLogicalContained(ShapeOutputLogicalLayer layer, int elemIndex)
        {
        	var mask = layer.Mask as ShapeOutputLogicalLayerMask;
			// A mask defined by another layer, or a mask of another type, never counts as
			// containing this layer's elements.
			if (mask==null || mask.DefinedByLayerGuid != layer.UniqueID)
			{
				return false;
			}

			object id = layer.VirtualGeoElementAnalysis?.ObjectID(elemIndex);
			if (id == null)
			{
				return false;
			}

			bool bResult = mask.ElementFilter.Contains(id);
			return bResult;
		}
    }
}
