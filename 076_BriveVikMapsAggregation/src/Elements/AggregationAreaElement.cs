/*
 * Represents one area of an aggregation area layer as an areal element. When deleted, it removes
 * its key from the layer's selection. It restricts fill editing according to the layer. It reports
 * as its fill whatever the layer's own area painting would produce.
 */
using System;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Collections;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Maps.Aggregation.Elements
{
	public class AggregationAreaElement: AggregationMasterElement, 
										  IElementArea
	{
		static AggregationAreaElement()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationAreaElement));
		}

		public AggregationAreaElement(AggregationAreaLayer layer, object key)
			:base(layer, key)
		{
		}

		protected override void OnElementDeleted()
		{
			base.OnElementDeleted();
			// Runs after the base deletion and deselects this key in the owning layer; elements of
			// any other layer type skip this step.
			AggregationAreaLayer? l = this.Layer as AggregationAreaLayer;
			if(l!=null)
				l.SetSelected(this.Key, false);
		}

		protected override int ShowFillProperty
		{
			get
			{
				AggregationAreaLayer? l = this.Layer as AggregationAreaLayer;
				int ret = base.ShowFillProperty;
				// Only the value 1 is changed, and only to 2 when the layer disallows editing the
				// district fill; every other value, and a missing layer, passes through unchanged.
				if(ret!=1||l==null)
					return ret;
				if(!l.AllowEditDistrictFill())
					return 2;
				return ret;
			}
		}

		#region Public (Fill)
		public override EditableBrush? PropFill 
		{
			get
			{
				AggregationAreaLayer? l = this.Layer as AggregationAreaLayer;
				if(l==null||Key==null)
					return base.PropFill;
				// Runs the layer's default area painting with its last styling context, so the
				// reported fill matches what is drawn; if painting yields only a pen, a solid
				// brush in the pen's color stands in.
				AreaPaintEventArgs ae = new AreaPaintEventArgs(l.LastStylingContext, Key.ToString(), Index, ParentPlacement);
				l.DefaultAreaPaint(this, ae);
				if(ae.Brush==null && ae.Pen!=null)
					return new SolidBrush(ae.Pen.Color);
				return ae.Brush;
			}
			set
			{
				base.PropFill=value;
			}
		}
		#endregion

		#region Overrides
		protected override bool IsAreal => true;
		#endregion
	}
}
