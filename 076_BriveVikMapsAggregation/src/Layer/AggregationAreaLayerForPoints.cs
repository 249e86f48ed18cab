/*
 * Draws aggregation areas whose root layer holds points, and picks elements by polygon
 * containment. Each root element's area comes from the projected root layer's Voronoi cell when it
 * offers one, otherwise from its per-element mask. Drawing is clipped to the mask of all root
 * elements only when the layer supports both. Sperrung drawing is handed to a multipoint layer
 * with the same Structure.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Drawing;
using System.Collections;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;
using System.Windows.Forms;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Aggregation.Layer {
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class AggregationAreaLayerForPoints : AggregationAreaLayer {

		static AggregationAreaLayerForPoints() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationAreaLayerForPoints));
		}

		public AggregationAreaLayerForPoints() {

		}
		/// <summary>
		/// Collects the key of every element whose shape contains the pick point; each element is
		/// cast to IPolygonBound and its shape is disposed after the test.
		/// </summary>
		protected override ArrayList GetPickedKeys(PickArgs pickArgs) {
			var ret = new ArrayList();

			foreach(ILayerElement le in Elements) {
				using(var p = ((IPolygonBound)le).Shape) {
					if(p.Contains(pickArgs.Point)) {
						ret.Add(le.Key);
					}
				}
			}

			return ret;
		}
		/// <summary>
		/// Single mask built from the keys of all root-layer elements; null when the projected root
		/// layer is not a mask provider.
		/// </summary>
		private BriveVik.Geometry.PolyPolygonF InvariantRootMask {
			get {
				var mp_rootMask = GetProjectedRootLayer() as IMaskProvider;
				if(mp_rootMask != null) {
					var src = GetProjectedRootLayer();
					return mp_rootMask.GetMask(src.Elements.Cast<ILayerElement>().Select(lel => lel.Key)).Mask;
				}
				return null;
			}
		}

		
		protected override void DrawRootAreas(DrawArgs drawArgs, _BaseAreaDraw bad) {
			var src = GetProjectedRootLayer();

			if(src == null) return;

			var mp_rootMask = src as Maps.Providers.Masks.IMaskProvider;
			var p_voronoiSupport = src as IVoronoiCellProvider;
			var parentPlacementPoly = new BriveVik.Geometry.PolyPolygonF(ParentPlacement);
			var invariantRootMask = InvariantRootMask;

			var g = drawArgs.Graphics;
			// The clip saved here is restored after the loop, so the mask intersection does not
			// affect later drawing.
			var state = g.SaveClip();

			if(p_voronoiSupport != null && invariantRootMask != null) {
				PolygonClippingOps.IntersectClip(g, invariantRootMask);
			}

			foreach(ILayerElement lel in src.Elements) {
				// Visibility is tested on the element's own placement without Voronoi support,
				// otherwise on its Voronoi cell bounds within the parent placement.
				var eleInvariantRect = p_voronoiSupport == null ? lel.ParentPlacement : p_voronoiSupport.GetVoronoiAreaBounds(lel.Key, parentPlacementPoly);

				if(g.IsVisibleSafe(eleInvariantRect)) { // Wenn sichtbar
					var pae = new AreaPaintEventArgs(drawArgs.StylingContext, lel.Key.ToString(), lel.Index, eleInvariantRect);

					bad.OnDraw(this, pae);

					// Brush and pen set by the draw callback must be aggregatable before anything
					// is filled or stroked.
					if(Internal.RootAreaDrawController.IsAggregatableBrush(pae.Brush, pae.Pen)) {

						BriveVik.Geometry.PolyPolygonF slpoly = null;

						if(p_voronoiSupport != null) {
							slpoly = p_voronoiSupport.GetVoronoiArea(lel.Key, parentPlacementPoly);
						} else if(mp_rootMask != null) {
							var imask = mp_rootMask.GetMask(new object[] { lel.Key });
							slpoly = imask == null ? null : imask.Mask;
						}

						// Elements with no Voronoi cell or mask, or an empty one, are skipped.
						if(slpoly != null && !slpoly.IsEmpty) {
							IGraphicsPath path = slpoly.GetPath(g.DrawingFactory);

							if(pae.Brush != null) {
								g.FillPath(pae.Brush, path);
							}

							if(pae.Pen != null) {
								g.DrawPath(pae.Pen, path);
							}
						}
					}
				}
			}

			g.RestoreClip(state);

			
		}



		internal void DrawDistriktsperrungOnly(DrawSperrungArgs args) {
			// Restoring in finally keeps any state changes made while drawing local, even when
			// drawing throws.
			GraphicsState oldState = args.Graphics.Save();
			try {
				this.DoDrawDistriktsperrung(args);
			} finally {
				args.Graphics.Restore(oldState);
			}
		}

		/// <summary>
		/// A nearby multipoint layer with the same Structure is reused; otherwise a new one gets a
		/// point style one hundredth of its placement width, e.g. width 500 gives size 5.
		/// </summary>
		private AggregationMultipointLayer GetPointLayerForDrawSperrung(DrawSperrungArgs args) {
			if(m_layersNearby != null) {
				foreach(ILogicalLayer lnearby in m_layersNearby) {
					var r = lnearby as AggregationMultipointLayer;
					if(r != null && r.Structure == this.Structure) {
						return r;
					}
				}
			}

			var ret = new AggregationMultipointLayer();
			ret.Structure = this.Structure;

			var style = new BasicPunctiformStyle();
			style.Size = ret.ParentPlacement.Width / 100;

			ret.DefaultStyle = style;

			return ret;
		}

		public override void DrawSperrung(DrawSperrungArgs args) {
			var playerForSperrung = GetPointLayerForDrawSperrung(args);
			playerForSperrung.DrawSperrung(args);
		}
	}
}
