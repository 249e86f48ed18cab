/*
 * Drag-and-drop assignment data whose source is a mask provider. GetBaseKeys maps the selected
 * keys onto the destination's base layer. The keys are returned directly when that base layer
 * matches the mask source. They are mapped through the DualReference when the destination itself
 * matches. Otherwise they go through the chain of aggregation structures found by
 * GetLogicalSrcDest. If no such chain exists, the elements of the base layer are tested
 * geometrically against the mask built from the selected keys. Results are yielded lazily.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop
{
	using System;
	using System.Linq;
	using ProjectionCache = BriveVik.Projection.ProjectionCache;
	using Projection = BriveVik.Projection.Projection;
	using Drawing = BriveVik.Drawing;
	using Collections = System.Collections.Generic;
	using Providers = BriveVik.Maps.Providers;
	using Masks = BriveVik.Maps.Providers.Masks;
	using Layer = BriveVik.Maps.Aggregation.Layer;
	using Physical = BriveVik.Maps.Aggregation.Physical;
	using Common = BriveVik.Maps.Aggregation.Common;
	using SpecialSupports = BriveVik.Maps.Providers.SpecialSupports;
	using Layout = BriveVik.Maps.Layout;
	using Logging = BriveVik.Common.Logging;

	public class MaskedZuordnungData : IZuordnungData
	{
		private Masks.IMaskProvider m_mp;

		public Masks.IMaskProvider MaskProvider
		{
			get { return m_mp; }
			set { m_mp = value; }
		}

		public Collections.IEnumerable<object> SelKeys { get; set; }
		public Collections.IEnumerable<object> MarkedKeys { get; set; }
		public ZuordnungSelectedKeysType SelectedKeysType { get; set; }

		public Collections.IEnumerable<object> SelectedKeys
		{
			get { return (SelectedKeysType == ZuordnungSelectedKeysType.Mark) ? (MarkedKeys) : (SelKeys); }
		}

		public string DefaultMessage { get; set; }
		public string WarningMessage { get; set; }

		public bool CanProvideBaseKeys(Physical.AggregationStructure destination)
		{
			// A base layer that is not an aggregation structure always accepts the assignment.
			Physical.AggregationStructure physDest = destination.BaseLayer as Physical.AggregationStructure;
			if (physDest == null)
			{
				// Aus einer Geometrie/Quader-Komponente kann immer eine Zuordnung stattfinden
				return true;
			}
			else
			{
				Providers.IGeographicStructure maskSrc = MaskProvider as Providers.IGeographicStructure;
				if (maskSrc == null)
					return false;

				if (Common.BaseLayerComparer.Instance.Equals(destination.BaseLayer, maskSrc))
				{
					return true;
				}
				else if (Common.BaseLayerComparer.Instance.Equals(destination, maskSrc))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Walks down the BaseLayer chain recursively. For example, with src A, A.BaseLayer B and
		/// B.BaseLayer C, and a layer matching C, the first call finds no match for A or B. It then
		/// recurses with B, where B.BaseLayer C matches and C is returned. The result is null once
		/// the chain reaches a base layer that is not an aggregation structure.
		/// </summary>
		private static Providers.IGeographicStructure GetCompatibleBaseFor(Physical.AggregationStructure src, Providers.IGeographicStructure layer)
		{
			if (src == null || layer == null)
			{
				return null;
			}

			if (Common.BaseLayerComparer.Instance.Equals(src, layer))
			{
				return src;
			}

			if (Common.BaseLayerComparer.Instance.Equals(src.BaseLayer, layer))
			{
				return src.BaseLayer;
			}

			return GetCompatibleBaseFor(src.BaseLayer as Physical.AggregationStructure, layer);
		}

		/// <summary>
		/// Both the mask provider and the destination are unwrapped from AggregationBaseLayer to
		/// their Structure when needed. The method returns true only when the source, the
		/// destination and a shared base were all resolved.
		/// </summary>
		public bool GetLogicalSrcDest(Providers.IGeographicStructure destination, out Physical.AggregationStructure ast, out Providers.IGeographicStructure gs)
		{
			ast = MaskProvider as Physical.AggregationStructure;
			if (ast == null)
			{
				Layer.AggregationBaseLayer ab = MaskProvider as Layer.AggregationBaseLayer;
				ast = ((ab == null) ? (null) : (ab.Structure));
			}

			Layer.AggregationBaseLayer ab2 = destination as Layer.AggregationBaseLayer;
			if (ab2 != null)
			{
				destination = ab2.Structure;
			}

			gs = GetCompatibleBaseFor(ast, destination);
			return ast != null && destination != null && gs != null;
		}

		/// <summary>
		/// Because this is an iterator, none of these checks run until the caller enumerates the
		/// result.
		/// </summary>
		public Collections.IEnumerable<object> GetBaseKeys(Physical.AggregationStructure destination)
		{
			if (Common.BaseLayerComparer.Instance.Equals(destination.BaseLayer, MaskProvider as Providers.IGeographicStructure))
			{
				foreach (object key in SelectedKeys)
				{
					yield return key;
				}
			}
			else if (Common.BaseLayerComparer.Instance.Equals(destination, MaskProvider as Providers.IGeographicStructure))
			{
				Logging.TraceHelper.Assert(false, "Kommt hier nicht hin, weil dann FixedZuordnungData verwendet wird", false);
				// ToArray materialises the mapped keys before any of them is yielded.
				foreach (object key in AssignmentHelper.GetBaseKeysFor(destination.DualReference, SelectedKeys).ToArray())
				{
					yield return key;
				}
			}
			else
			{
				Physical.AggregationStructure logSrc;
				Providers.IGeographicStructure gis;
				if (this.GetLogicalSrcDest(destination.BaseLayer, out logSrc, out gis))
				{
					// Areas of the logical source are mapped to base keys of the shared base gis,
					// using the Preferred and Used flags.
					System.Collections.Generic.IEnumerable<object> e = Physical.AggregationStructure.GetBaseAreaKeysIn(logSrc, SelectedKeys, gis, Physical.AggregationStructure.CheckAreaInFlags.Preferred | Physical.AggregationStructure.CheckAreaInFlags.Used);
					foreach (object x in e)
					{
						yield return x;
					}
				}
				else
				{
					Masks.IMask poly = MaskProvider.GetMask(SelectedKeys);
					// No projection is used when the mask or its projection settings are missing.
					// Otherwise the cached projection between the base layer's settings and the
					// mask's settings is used.
					Projection proj = (poly == null || poly.ProjectionSettings == null) ? (null) :
						ProjectionCache.Instance.Get(destination.BaseLayer.ProjectionSettings, poly.ProjectionSettings);

					// A missing or empty mask yields no keys at all.
					if (poly != null && poly.Mask != null && !poly.Mask.IsEmpty)
					{
						var list = new System.Collections.Generic.List<object>();
						System.Collections.IEnumerable elements = destination.BaseLayer.Elements;
						SpecialSupports.IGetElementsInSupport getInSupport = destination.BaseLayer as SpecialSupports.IGetElementsInSupport;
						// When the layer supports efficient spatial queries, only elements within
						// the mask's bounding box are fetched. Otherwise every element is tested.
						// The bounds are retransformed into layer coordinates first.
						if (getInSupport != null && getInSupport.EfficientGetInSupported)
						{
							Drawing.RectangleF bounds = poly.Mask.BoundingBox;
							if (proj != null && !proj.IsIdentity)
							{
								bounds = proj.RetransformBounds(bounds);
							}
							elements = SpecialSupports.ElementsInSupportExtensions.GetIn(getInSupport, bounds, Drawing.Factories.Instance.GetMeasurementGraphicsSource(), (Layout.Styles.IStylingContext)null);
						}

						foreach (Providers.ILayerElement le in elements)
						{
							Providers.IPolygonBound pb = le;
							if (proj != null && !proj.IsIdentity)
							{
								// Each element's representative point is transformed into the
								// mask's coordinates before the containment test. Only elements
								// whose point lies inside the mask are yielded.
								if (poly.Mask.Contains(proj.Transform(le.GetGeometricRepresentativePoint())))
								{
									yield return le.Key;
								}
							}
							else if (poly.Mask.Contains(le.GetGeometricRepresentativePoint()))
							{
								yield return le.Key;
							}
						}
					}
				}
			}
		}
	}
}
