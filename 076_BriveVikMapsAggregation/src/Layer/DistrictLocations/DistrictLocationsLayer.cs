/*
 * Shows one point element per district location. Each point sits at the location's stored
 * coordinate, or where the base layer would place the aggregate when no valid coordinate exists.
 * Visibility under a mask comes from the base-structure areas inside the location, through a
 * static helper the text layer shares. Brushes come from a fixed style color or the first assigned
 * area's aggregate color. They turn dark gray while any reference segment of the location is
 * locked. Listeners are told when a location's position metadata changes, and all locations can be
 * reset when the property store permits it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Interfaces;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations.Layout;
using BriveVik.Maps.Aggregation.Elements.DistrictLocations;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
namespace BriveVik.Maps.Aggregation.Layer.DistrictLocations
{
	/// <summary>
	/// Die Ebene zeigt die Lage der Gebiete. Der Ebenen-Referenzpunkt wird nur relativ
	/// zur zugehörigen <see cref="BaseMapCanvas"/> angezeigt.
	/// </summary>
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class DistrictLocationsLayer: AggregationPointLayer, ILocationResetable
	{
		static DistrictLocationsLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DistrictLocationsLayer));
		}

		/// <summary>
		/// Carries the key of the element whose position metadata changed.
		/// </summary>
		internal class ExplicitInvalidateElementEventArgs: EventArgs
		{
			public		object	InvalidatedKey;
		}

		internal delegate void ExplicitInvalidateElementEventHandler(object sender, ExplicitInvalidateElementEventArgs e);
		internal WeakEvent<ExplicitInvalidateElementEventHandler> ExplicitInvalidatedElement = new WeakEvent<ExplicitInvalidateElementEventHandler>();


		internal const ushort IndeterminateVisible = 0x002;

		public DistrictLocationsLayer()
		{
			// The default style offers the choice between district colors and a fixed color, which
			// GetBrush reads.
			DefaultStyle = new PunctiformStyleWithLocationOptions();
		}

		public override string ToString()
		{
			return Stammname;
		}

		protected override ILayerElement CreateElement(object key)
		{
			return new DistrictLocationElement(this, key); 
		}

		public override Type ElementType => typeof(DistrictLocationElement);

		protected override void ExplicitInvalidateElement(object key, AggregationStructureEvents.AggregatesChangedEventArgs r)
		{
			base.ExplicitInvalidateElement(key, r);

			// Notifies listeners only for a metadata change whose last category was the location
			// position; other invalidations are handled by the base alone.
			if(ExplicitInvalidatedElement!=null
				&& r.HasReason(AggregationStructureEvents.AggregatesChangedEventArgs.Reasons.MetaDataChanged)
				&& Structure.LastMetadataChangeCategory==DistrictMetadataCategories.LocationPosition)
			{
				ExplicitInvalidateElementEventArgs ie = new ExplicitInvalidateElementEventArgs();
				ie.InvalidatedKey = key;
				ExplicitInvalidatedElement.Fire(this, ie);
			}
		}

		protected override ArrayList GetPickedKeys(PickArgs pickArgs)
		{
			ArrayList ret = new ArrayList();

			// The pick area is a square of the scaled style width centered on the pick point:
			// width 10 at (100,50) spans 95..105 by 45..55, and every element whose representative
			// point lies inside is returned.
			float size = GetScaleAdaptedDefaultStyleWidth(pickArgs.StylingContext);
			RectangleF rt = new RectangleF(pickArgs.Point.X-size/2.0f, pickArgs.Point.Y-size/2.0f, size,size);

			foreach(IElementPoint ele in Elements)
			{
				if(rt.Contains(ele.RepresentativePoint))
					ret.Add(ele.Key);
			}

			return ret;
		}

		public override bool UseDrawSelection => false;

		/// <summary>
		/// The location's position (the element's representative point is taken from here); a location without a
		/// position stands among the areas of its districts, as the base layer places an aggregate.
		/// </summary>
		internal override IEnumerable<PointF> GetPunktwolke(object key)
		{
			// A missing or invalid coordinate falls back to the base placement; otherwise the
			// coordinate is projected with the structure's settings and, unless that mapping is
			// the identity, transformed into layer coordinates.
			IGeoCoordinate? location = Structure.Loc_GetLocation(key);
			if(location==null || !location.IsValid())
				return base.GetPunktwolke(key);
			PointF fpt = location.ToPoint(Structure.ProjectionSettings);
			if(!IsProjectionStructureToLayerIdentity)
				fpt = ProjectionStructureToLayer.Transform(fpt);
			return new[] { fpt };
		}

		internal static ElementPartiallyVisibleStates IsLocationVisible(AggregationBaseLayer layer, object key, PointF fpt)
		{	
			// Only valid for layers on a locations structure; any other structure type throws.
			if(layer.Structure.StructureType!=AggregationStructure.AggregationStructureTypes.Locations)
				throw new InvalidOperationException();

			if(layer.Mask==null)
				return ElementPartiallyVisibleStates.CompleteVisible;

			// Mask tests need the base layer's structure; without one the answer is DontKnow.
			AggregationStructure? structure = layer.Structure.BaseLayer as AggregationStructure;
			if(structure==null)
				return ElementPartiallyVisibleStates.DontKnow;

			bool dontKnow=false;
			// The first base area found completely or partially visible decides. Otherwise any
			// DontKnow yields DontKnow, else Invisible: states [Invisible, DontKnow] give
			// DontKnow. A location with no areas is Invisible.
			foreach(object jkey in AggregationStructure.GetBaseAreaKeysIn(layer.Structure, key, AggregationStructure.CheckAreaInFlags.All))
			{
				ElementPartiallyVisibleStates st = IsElementInMask(structure, layer.Mask, jkey);
				switch(st)
				{
					case ElementPartiallyVisibleStates.CompleteVisible:
					case ElementPartiallyVisibleStates.PartiallyVisible:
						return st;
					case ElementPartiallyVisibleStates.DontKnow:
						dontKnow = true;
						break;
				}
			}

			if(!dontKnow)
				return ElementPartiallyVisibleStates.Invisible;
			
			return ElementPartiallyVisibleStates.DontKnow;
		}

		protected override bool IsPointVisible(object key, PointF fpt)
		{
			ElementPartiallyVisibleStates v = IsLocationVisible(this, key, fpt);
			
			// An undecided mask test defers to the base layer's point check.
			if(v == ElementPartiallyVisibleStates.DontKnow)
				return base.IsPointVisible(key, fpt);
			return v != ElementPartiallyVisibleStates.Invisible;
		}

		internal bool InternalIsLocationVisible(object key)
		{
			// A key with no element counts as not visible.
			ILayerElement? ele = this.Elements[key];
			if(ele==null)
				return false;
			return IsPointVisible(key, ele.RepresentativePoint);
		}

		internal Brush InternalGetBrush(object key)
		{
			return GetBrush(key);
		}

		public Brush ErrorBrush
		{ 
			get 
			{
				// Used when no district color can be found for a location.
				return Brushes.Gray;
			}
		}

		private Brush? GetLockReferenceSignalingBrush(Brush? br, object? key)
		{
			// Without a brush or key there is nothing to signal.
			if(br==null||key==null)
				return br;

			IWritableReference? referenceCapabilities = this.Structure.Reference as IWritableReference;
			// Lock signaling applies only when the reference can be modified.
			if(referenceCapabilities==null||!referenceCapabilities.CanModifyReference)
				return br;	

			IDualReference referenceDualReference = this.Structure.DualReference;
			// Checks every segment the dual reference lists for this location; a specific lock on
			// any one replaces the brush with dark gray.
			foreach(object keySeg in referenceDualReference.ContainedSegments(key))
			{
				ReferenceLockStates lockc = referenceCapabilities.GetSpecificReferenceLock(keySeg, key);
				if(lockc.Locked)
					return new SolidBrush(Color.DarkGray);
			}
			return br;
		}

		protected override Brush? GetBrush(object? key)
		{
			// Fixed-color mode uses the style's edit brush; the district-color path takes the
			// first assigned area's aggregate brush from the base structure, both passed through
			// lock signaling.
			if(DefaultStyle is PunctiformStyleWithLocationOptions pwlo 
				&& pwlo.ColorMode==PunctiformStyleWithLocationOptions.ColorModes.UseFixColor)
				return GetLockReferenceSignalingBrush(pwlo.EditBrush, key);

			DistrictLocationElement? loc = this.Elements[key] as DistrictLocationElement;
			if(loc==null)return(base.GetBrush(key));
			ILayerElement? area = loc.GetFirstAssignedArea();
			// A location without an assigned area, or without a base structure, draws in the gray
			// error brush.
			if(area==null) return(ErrorBrush);
			AggregationStructure? structure = this.Structure.BaseLayer as AggregationStructure;
			if(structure==null)return(ErrorBrush);
			return GetLockReferenceSignalingBrush(structure.GetAggregateBrush(area.Key),key);
		}

		public override IImage GetIcon(IconProviderArgs args)
		{
			BasicPunctiformStyle? pl = DefaultStyle as BasicPunctiformStyle;
			if(pl==null)
				return (IBitmap) IconSupport.GetIcon(DefaultStyle, args, false);

			// Draws the style's images centered on a new bitmap; one pixel is taken off each side,
			// so a 16x16 icon draws into 15x15 around (7.5, 7.5).
			IBitmap ret = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			IGraphics gr = args.DrawingFactory.CreateGraphics(ret);
			gr.SmoothingMode = SmoothingMode.AntiAlias;
			SizeF s = args.Size;
			s.Width-=1;s.Height-=1;
			BriveVik.Common.Graphics.TransparentImage.TransparentImageDrawArgs di = new BriveVik.Common.Graphics.TransparentImage.TransparentImageDrawArgs(gr, s, new PointF(s.Width/2.0f, s.Height/2.0f), Color.Gray);
			
			pl.TransparentImage.DrawImages(di);

			// The graphics is disposed before the bitmap is returned.
			gr.Dispose();

			return ret;
		}

		protected override bool HandleAggregatesChanged(AggregationStructureEvents.AggregatesChangedEventArgs r)
		{
			// A district removal is answered with true here without consulting the base handler.
			if(r.HasReason(AggregationStructureEvents.AggregatesChangedEventArgs.Reasons.DistrictRemoved))
				return true;
			return base.HandleAggregatesChanged(r);
		}


		public bool CanResetLocations()
		{
			// Resetting needs a ready property store, a writable structure and permission to
			// modify the location position category.
			if(Structure==null||Structure.DistrictPropertyStore==null||!Structure.DistrictPropertyStore.Ready)
				return false;
			if(Structure.ReadOnly)
				return false;
			if(!Structure.DistrictPropertyStore.CanModify(DistrictMetadataCategories.LocationPosition))
				return false;

			return true;
		}

		public bool ResetLocations()
		{
			if(!CanResetLocations())
				return false;

			// Each DistrictLocationElement resets its own location; when resetting is not
			// permitted nothing changes and false is returned.
			foreach(object obj in this.Elements)
			{
				DistrictLocationElement? del = obj as DistrictLocationElement;
				if(del!=null)
					del.ResetLocation();
			}

			return true;
		}
	}
}
