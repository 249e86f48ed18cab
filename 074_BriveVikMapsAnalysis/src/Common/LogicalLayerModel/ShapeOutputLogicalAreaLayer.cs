/*
 * Adds an AreaPaint handler to the shape output logical layer, so the layer can be used where an
 * ILogicalAreaLayer is expected; all other behaviour comes from the base class.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System.Net.Http;
using BriveVik.Common.Logging;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using BriveVik.Data.Common;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel.Internal;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
	class ShapeOutputLogicalAreaLayer : ShapeOutputLogicalLayer, ILogicalAreaLayer
	{
		/// <summary>
		/// Runs once for the type, before the first instance is created, so the property
		/// description registration is always in place.
		/// </summary>
		static ShapeOutputLogicalAreaLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ShapeOutputLogicalAreaLayer));
		}
		public ShapeOutputLogicalAreaLayer()
		{
		}
		public ShapeOutputLogicalAreaLayer(IShapeOutputAnalysis virtualGeoElementAnalysis)
			: base(virtualGeoElementAnalysis)
		{
		}

		public AreaPaintHandler AreaPaint { get; set; }
	}
}
