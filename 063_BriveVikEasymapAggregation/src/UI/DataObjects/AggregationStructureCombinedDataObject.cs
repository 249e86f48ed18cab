using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Projection;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.Aggregation.Factories;

namespace BriveVik.Easymap.Aggregation.UI.DataObjects
{
	/// <summary>
	/// Represents a combined district hierarchy as if it were a geographic layer
	/// </summary>
	internal class AggregationStructureCombinedDataObject : AggregationLayerFactory
	{
		public AggregationStructureCombinedDataObject(AggregationStructure structure) : base(structure)
		{
		}
	}
}
