/*
 * Labels district locations with one label element per location. The shared location mask check
 * decides visibility, and the base check applies only when that result is undecided. New styles
 * are anchored at the top, and style alignment cannot be changed. Position arrows are switched off
 * at construction and again after loading from XML. District removals are answered directly, as in
 * the point layer.
 */
using System;
using BriveVik.Drawing;

using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces;

using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Aggregation.Elements.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Physical;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;

namespace BriveVik.Maps.Aggregation.Layer.DistrictLocations
{
	/// <summary>
	/// Text-Ebene für Gebietslokationen.
	/// </summary>
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class DistrictLocationsTextLayer : AggregationTextLayer
	{
		static DistrictLocationsTextLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DistrictLocationsTextLayer));
		}

		public DistrictLocationsTextLayer()
		{
			// Cleared again after ReadXml, so a loaded layer shows no position arrows either.
			StylePosArrowsInternal = null;
		}

		protected override ITextualStyle CreateStyle()
		{
			ITextualStyle ret = base.CreateStyle();
			BasicTextualStyle2? ret2 = ret as BasicTextualStyle2;
			// Only BasicTextualStyle2 styles get the Top anchor; other styles keep their defaults.
			if(ret2!=null)
				ret2.EditLabellingAnchor=AnchorStyles.Top;
			return ret;
		}

		protected override ILayerElement CreateElement(object key)
		{
			return new DistrictLocationLabelElement(this, key); 
		}

		public override Type ElementType => typeof(DistrictLocationLabelElement);

		public override IImage GetIcon(IconProviderArgs args)
		{
			IBitmap ret = (IBitmap) IconSupport.GetIcon(DefaultStyle, args, false);
			return ret;
		}

		protected override bool AllowChangeTextualStyleAlignment()
		{
			// Alignment stays fixed so users cannot change where labels sit relative to their
			// locations.
			return false;
		}

		protected override bool IsTextVisible(object key, PointF fpt, IStylingContext stylingContext)
		{
			// An undecided mask result falls back to the base text check.
			ElementPartiallyVisibleStates v = DistrictLocationsLayer.IsLocationVisible(this, key, fpt);
			if(v == ElementPartiallyVisibleStates.DontKnow)
				return base.IsTextVisible(key, fpt, stylingContext);
			return v != ElementPartiallyVisibleStates.Invisible;
		}

		internal bool IsLocationTextVisible(object key, IStylingContext stylingContext)
		{
			// A key with no label element is reported as not visible.
			ILayerElement? ele = this.Elements[key];
			if(ele==null)
				return false;
			return IsTextVisible(key, ele.RepresentativePoint, stylingContext);
		}

		protected override bool HandleAggregatesChanged(AggregationStructureEvents.AggregatesChangedEventArgs r)
		{
			// A district removal is answered with true without passing it to the base handler.
			if(r.HasReason(AggregationStructureEvents.AggregatesChangedEventArgs.Reasons.DistrictRemoved))
				return true;
			return base.HandleAggregatesChanged(r);
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(base.ReadXml);
			StylePosArrowsInternal = null;
		}
	}
}
