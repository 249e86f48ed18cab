/*
 * Places location labels at the symbols of the DistrictLocationsLayer found among the nearby
 * layers. Placement takes the symbol's output bounds and the style's labelling anchor and derives
 * both the anchor point and a string format. It caches that format with its key, so
 * GetStringFormat and GetTextBounds reuse the last placement. Visibility borrows the symbol
 * element's partial visibility under this layer's mask. Labels cannot be moved, and without a
 * nearby location layer the base behaviour applies throughout.
 */
using System;

using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces.ControlBehaviour;

using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Elements.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Aggregation.Physical;


namespace BriveVik.Maps.Aggregation.Layer.DistrictLocations
{
	/// <summary>
	/// Beschriftung der Gebietssigeln.
	/// </summary>
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class DistrictLocationsTextLayerBelowCompoundLayer: DistrictLocationsTextLayer
	{
		#region Attribute
		/// <summary>
		/// Cache filled by GetDefaultPlacement: the last string format and the key it was computed
		/// for. The key stays null when placement stopped before the anchor step.
		/// </summary>
		StringFormat? m_sfLast;
		object? m_keyLast;
		/// <summary>
		/// Set from the nearby layers; null means no location layer was found and base behaviour is
		/// used.
		/// </summary>
		DistrictLocationsLayer? m_locationsLayer;
		#endregion

		static DistrictLocationsTextLayerBelowCompoundLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DistrictLocationsTextLayerBelowCompoundLayer));
		}

		public DistrictLocationsTextLayerBelowCompoundLayer()
		{
			// Lets users edit style visibility; ReadXml applies this again after loading.
			SetAllowEditStyleVisibility();
		}

		protected override ILayerElement CreateElement(object key)
		{
			return new DistrictLocationFixedLabelElement(this, key);
		}

		public override Type ElementType => typeof(DistrictLocationFixedLabelElement);

		protected override void InitStyle(IStyle style)
		{
			base.InitStyle(style);
			BasicTextualStyle2? bts = style as BasicTextualStyle2;
			// Makes the labelling anchor editable on every style this layer initializes.
			if(bts!=null)
				bts.ShowEditLabellingAnchor=true;
		}

		private void SetAllowEditStyleVisibility()
		{
			BasicTextualStyle2? bts2 = this.DefaultStyle as BasicTextualStyle2;
			if(bts2!=null)
				bts2.AllowUserEditVisibility=true;
		}

		#region IBeschriften-Interface
		protected override bool IsTextVisible(object key, PointF fpt, IStylingContext stylingContext)
		{
			if(m_locationsLayer==null)
				return base.IsTextVisible(key, fpt, stylingContext);

			ILayerElement? li = m_locationsLayer.Elements[key];
			if(li==null)
				return base.IsTextVisible(key, fpt, stylingContext);

			// Temporarily applies this layer's mask to the location layer so the symbol's partial
			// visibility is judged under it; finally restores the old mask even if the check
			// throws.
			IMask? oldMask = m_locationsLayer.Mask; 
			m_locationsLayer.Mask=Mask;
			try
			{
				return li.PartiallyVisible;
			}
			finally
			{
				m_locationsLayer.Mask=oldMask;
			}
		}

		protected override PointF GetDefaultPlacement(object key, IStylingContext stylingContext)
		{
			// Each call starts from a fresh clone, so InitFromAnchor changes never touch the
			// shared typographic format.
			m_sfLast = (StringFormat) StringFormat.GenericTypographic.Clone();
			m_keyLast = null;
			PointF fpt = base.GetDefaultPlacement(key, stylingContext);
			if(fpt.IsEmpty)
				return fpt;

			if(m_locationsLayer==null)
				return fpt;

			ILayerElement? li = m_locationsLayer.Elements[key];
			if(li==null)
				return fpt;

			RectangleF r = ((IOutputBoundsSupport)li).GetOutputBounds(stylingContext);
			m_keyLast = key;
			// Flips the bounds vertically: (10, 20, 8, 6) becomes (10, 26, 8, -6), with y at the
			// bottom edge and a negative height.
			r = new RectangleF(r.X, r.Y+r.Height, r.Width, -r.Height);

			BasicTextualStyle2? pls = DefaultStyle as BasicTextualStyle2;
			// Without a BasicTextualStyle2 the anchor is 0, no side at all.
			AnchorStyles as1 = pls!=null ? pls.EditLabellingAnchor : 0;

            // Fills both the cached string format and the label point from the flipped symbol
            // bounds and the anchor.
            LabellingHelper.InitFromAnchor(r, as1, ref m_sfLast, out fpt, false); 
			return fpt;
		}

		protected internal override RectangleF GetTextBounds(object key, IStylingContext stylingContext)
		{
			// Shifts the base bounds by half their size against the format's alignment: Near moves
			// a 40-wide box 20 right, Far 20 left, and line alignment Near or Far moves half the
			// height up or down; Center leaves them.
			RectangleF ret = base.GetTextBounds(key, stylingContext);
			StringFormat sf = GetStringFormat(key, stylingContext);
			switch(sf.Alignment)
			{
				case StringAlignment.Near:
					ret.Offset(ret.Width/2, 0);
					break;
				case StringAlignment.Far:
					ret.Offset(-ret.Width/2, 0);
					break;
			}
			switch(sf.LineAlignment)
			{
				case StringAlignment.Near:
					ret.Offset(0, -ret.Height/2);
					break;
				case StringAlignment.Far:
					ret.Offset(0, ret.Height/2);
					break;
			}

			return ret;
		}

		protected internal override bool AllowMoveText()
		{
			return false;
		}

		protected internal override void MoveText(object key, float dx, float dy)
		{
			throw new NotSupportedException();
		}

		protected override StringFormat GetStringFormat(object? key, IStylingContext stylingContext)
		{
			// A key different from the cached one triggers a new placement, which refreshes the
			// cached format.
			if(!object.Equals(key, m_keyLast))
				GetDefaultPlacement(key, stylingContext);
#pragma warning disable CS8603 // Posssible null reference return.
			return m_sfLast;
#pragma warning restore CS8603 // Posssible null reference return.
		}
		#endregion

		#region Allgemeine
		protected override void OnLayersNearbyChanged()
		{
			base.OnLayersNearbyChanged ();
			// Cleared first so a vanished location layer is not kept; when several nearby layers
			// qualify, the last one listed wins.
			m_locationsLayer=null;
			if(m_layersNearby==null)
				return;
			foreach(ILogicalLayer li in m_layersNearby)
			{
				if(li is DistrictLocationsLayer)
					m_locationsLayer=(DistrictLocationsLayer) li;
			}
		}
		#endregion

		public override IImage GetIcon(IconProviderArgs args)
		{
			// Structure bitmaps are added only when a location layer is linked; otherwise the base
			// icon is used.
			if(m_locationsLayer==null)
				return base.GetIcon(args);
			IBitmap ret = (IBitmap) IconSupport.GetIcon(DefaultStyle, args, false);
			IconHelper.AddStrukturBitmaps(ret, Structure);
			return ret;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(base.ReadXml);
			// Visibility editing is re-enabled after the base content is read.
			SetAllowEditStyleVisibility();
		}
	
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// Writes only the base class content; the labelling anchor lives in the style.
			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
