/*
 * Represents a border of an aggregation border layer as a non-areal element that never shows a
 * fill property (value 0).
 */
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.Layer;
using System.Drawing.Drawing2D;

namespace BriveVik.Maps.Aggregation.Elements
{
	[DefaultResourceClass(typeof(Elements_Resources))]
	class AggregationBorderElement : AggregationLayerBaseElement, IElementBorder
	{
		static AggregationBorderElement()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationBorderElement));
		}

		public AggregationBorderElement(AggregationBorderLayer layer, object key)
			:base(layer, key)
		{}

		/// <summary>
		/// Deleting a border element leaves its district in place.
		/// </summary>
		protected override bool DeleteDeletesDistrict =>false;

		protected override int ShowFillProperty=>0;
		#region Overrides
		protected override bool IsAreal => false;
		#endregion

	}
}
