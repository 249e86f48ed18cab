/*
 * Wraps a self-drawn analysis layer as a logical layer whose elements are the layer's virtual
 * children, so coupling code can handle them like map elements. The wrapper holds the layer and
 * one AnalysisLayerElements collection. That collection reads count, keys and bounds from the
 * layer on every call. Each AnalysisLayerElement keeps only its owner and index and asks the
 * collection again for its key and bounds. Placement, picking and the key type are all worked out
 * by walking those bounds and keys, while events, drawing, disposal and XML do nothing and the
 * mask is passed through to the layer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.EventHandlers;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Collections;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Kopplung.AnalysisLayer
{
	/// <summary>
	/// Shows a self-drawn analysis layer as a logical layer, so that tables can be coupled to the
	/// objects (virtual children) the analysis draws: each virtual child is an element with its
	/// key and its location on the map. The wrapper draws nothing and is not saved.
	/// </summary>
	public class AnalysisLayerWrapper : ILogicalLayer
	{
		private readonly SelfDrawnAnalysisLayer m_layer;
		private readonly AnalysisLayerElements m_elements;

		public AnalysisLayerWrapper(IAnalysisLayer layer)
		{
			// The cast throws for any other analysis layer type; IsUsable reports whether a layer
			// passes this cast and the further checks.
			m_layer = (SelfDrawnAnalysisLayer)layer;
			m_elements = new AnalysisLayerElements(this);
			// Every wrapper, clones included, gets a new identity here.
			UniqueID = Guid.NewGuid();
		}

		/// <summary>
		/// Only self-drawn analysis layers that stand on a map provide objects with positions.
		/// </summary>
		public static bool IsUsable(IAnalysisLayer layer)
		{
			var sal = layer as SelfDrawnAnalysisLayer;
			return sal != null && !sal.Deleted && sal.Analyse != null && sal.GeographicArea != null;
		}

		/// <summary>
		/// The wrapped analysis layer.
		/// </summary>
		public SelfDrawnAnalysisLayer AnalysisLayer
		{
			get { return m_layer; }
		}

		public override string ToString()
		{
			return m_layer.Caption;
		}

		#region IGeographicStructure

		public ILayerElements Elements
		{
			get { return m_elements; }
		}

		/// <summary>
		/// The objects come from the analysis, not from a map file.
		/// </summary>
		public IPhysicalLayer PhysicalLayer
		{
			get { return null; }
		}

		public Type KeyType
		{
			get
			{
				// The key type is taken from the first child; with no children, or a null first
				// key, it falls back to object.
				object key = m_elements.IndexToKey(0);
				return key == null ? typeof(object) : key.GetType();
			}
		}

		public string GetEntityName(EntityNameArgs args)
		{
			return m_layer.Caption;
		}

		public SpatialReference ProjectionSettings
		{
			get { return m_layer.ProjectionSettings; }
		}

		/// <summary>
		/// Bounds of all objects of the layer.
		/// </summary>
		public RectangleF ParentPlacement
		{
			get
			{
				RectangleF r = RectangleF.Empty;
				bool first = true;
				// The first bounds are taken as they are rather than joined with the empty start
				// value. Example: (0,0,10,10) and (20,5,5,5) give (0,0,25,10). A layer with no
				// children yields RectangleF.Empty.
				for (uint n = 0; n < m_elements.Count; n++)
				{
					RectangleF b = m_elements.GetBounds(n);
					if (first)
					{
						r = b;
						first = false;
					}
					else
					{
						r = RectangleF.Union(r, b);
					}
				}
				return r;
			}
		}

		#endregion

		#region ILogicalLayer

		/// <summary>
		/// Handlers are accepted and dropped, because the wrapper never raises these events.
		/// </summary>
		public event InvalidationHandler Invalidated { add { } remove { } }

		public event ComponentPropertyChangedEventHandler ComponentPropertyChanged { add { } remove { } }

		public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged { add { } remove { } }

		public bool UseZoomdependentDetails { get; set; }

		public Type ElementType
		{
			get { return typeof(AnalysisLayerElement); }
		}

		/// <summary>
		/// Set only in the constructor.
		/// </summary>
		public Guid UniqueID { get; private set; }

		public Guid FamilyID { get; set; }

		public int PreferredZOrderBlock
		{
			get { return 0; }
		}

		/// <summary>
		/// The analysis layer draws its objects itself.
		/// </summary>
		public void Draw(DrawArgs drawArgs)
		{
		}

		#endregion

		#region IPickSupport

		/// <summary>
		/// The objects whose bounds, widened by the tolerance, hold the point.
		/// </summary>
		public ILayerElements Pick(PickArgs args)
		{
			var result = new ElementList();
			PointF pt = args.Point;
			float tol = args.Toleranz;
			for (uint n = 0; n < m_elements.Count; n++)
			{
				RectangleF b = m_elements.GetBounds(n);
				// The bounds are widened by the tolerance on every side. Example: Left 10, Right
				// 20 and a tolerance of 2 match any X from 8 to 22.
				if (pt.X >= b.Left - tol && pt.X <= b.Right + tol && pt.Y >= b.Top - tol && pt.Y <= b.Bottom + tol)
					result.Add(m_elements[n]);
			}
			return result;
		}

		#endregion

		#region ISimpleMaskable

		public IMask Mask
		{
			get { return m_layer.Mask; }
			// Writes through to the analysis layer itself, so the mask also changes for the drawn
			// layer.
			set { m_layer.Mask = value; }
		}

		#endregion

		public object Clone()
		{
			// The clone wraps the same analysis layer and copies FamilyID and the detail flag, but
			// gets its own UniqueID from the constructor.
			return new AnalysisLayerWrapper(m_layer) { FamilyID = FamilyID, UseZoomdependentDetails = UseZoomdependentDetails };
		}

		public void Dispose()
		{
		}

		#region IXmlSerializable (the wrapper is not saved)

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Skip moves the reader past this element so that the surrounding reading can go on.
			reader.Skip();
		}

		public void WriteXml(XmlWriter writer)
		{
		}

		#endregion

		#region Elements

		/// <summary>
		/// The virtual children of the analysis layer; elements are made anew on each access.
		/// </summary>
		private sealed class AnalysisLayerElements : ILayerElements
		{
			/// <summary>
			/// Back reference used to reach the wrapped layer through m_layer.
			/// </summary>
			private readonly AnalysisLayerWrapper m_owner;

			public AnalysisLayerElements(AnalysisLayerWrapper owner)
			{
				m_owner = owner;
			}

			private SelfDrawnAnalysisLayer Layer
			{
				get { return m_owner.m_layer; }
			}

			public LayerElementsRanges Range
			{
				get { return LayerElementsRanges.Complete; }
			}

			public uint Count
			{
				// A negative child count is clamped to 0.
				get { return (uint)Math.Max(0, Layer.VChildCount); }
			}

			public ILayerElement this[uint n]
			{
				// An index at or past Count yields null. Each read builds a new element, so two
				// reads of the same index give distinct instances.
				get { return n < Count ? new AnalysisLayerElement(m_owner, n) : null; }
			}

			public ILayerElement this[object key]
			{
				get
				{
					// A null or unknown key yields null before GetVChild is asked. Otherwise the
					// element takes the child's Index.
					IVirtualChild child = key == null || !Layer.ContainsVChild(key) ? null : Layer.GetVChild(key);
					return child == null ? null : new AnalysisLayerElement(m_owner, (uint)child.Index);
				}
			}

			public object IndexToKey(uint n)
			{
				// The null-conditional also gives a null key when the layer returns no child for
				// the index.
				return n < Count ? Layer.GetVChild((int)n)?.Key : null;
			}

			internal RectangleF GetBounds(uint n)
			{
				IVirtualChild child = n < Count ? Layer.GetVChild((int)n) : null;
				// A child without a location, or an index out of range, gives RectangleF.Empty.
				return child?.Location == null ? RectangleF.Empty : child.Location.Bounds;
			}

			public IEnumerator GetEnumerator()
			{
				// Count is read again on each pass, so the loop follows the layer as it stands at
				// that moment.
				for (uint n = 0; n < Count; n++)
					yield return this[n];
			}
		}

		/// <summary>
		/// One object of the analysis layer (read only).
		/// </summary>
		public sealed class AnalysisLayerElement : ILayerElement
		{
			private readonly AnalysisLayerWrapper m_owner;
			/// <summary>
			/// The index is fixed, so if the layer's children change, the element stands for
			/// whatever child now sits at it.
			/// </summary>
			private readonly uint m_index;

			internal AnalysisLayerElement(AnalysisLayerWrapper owner, uint index)
			{
				m_owner = owner;
				m_index = index;
			}

			public event InvalidationHandler Invalidated { add { } remove { } }
			public event ComponentPropertyChangedEventHandler ComponentPropertyChanged { add { } remove { } }

			[Browsable(false)]
			public object Key
			{
				get { return m_owner.m_elements.IndexToKey(m_index); }
			}

			[Browsable(false)]
			public uint Index
			{
				get { return m_index; }
			}

			[Browsable(false)]
			public ILogicalLayer Layer
			{
				get { return m_owner; }
			}

			[Browsable(false)]
			public PointF RepresentativePoint
			{
				get
				{
					RectangleF r = ParentPlacement;
					// The centre of the bounds. Example: X 10, Y 20, width 6, height 4 give (13,
					// 22).
					return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
				}
			}

			[Browsable(false)]
			public RectangleF ParentPlacement
			{
				get { return m_owner.m_elements.GetBounds(m_index); }
			}

			[Browsable(false)]
			public PolyPolygonF Shape
			{
				get
				{
					var pp = new PolyPolygonF();
					RectangleF r = ParentPlacement;
					// Only empty bounds at the origin, as GetBounds returns for a missing
					// location, leave the shape empty.
					if (!(r.IsEmpty && r.Location.IsEmpty))
						pp.Add(new PolyPolygonF(r));
					return pp;
				}
			}

			public RectangleF GetOutputBounds(OutputBoundsArgs args)
			{
				return ParentPlacement;
			}

			[Browsable(false)]
			public bool CanDelete
			{
				get { return false; }
			}

			[Browsable(false)]
			public bool Deleted
			{
				// Becomes true once the layer has no child at this index; the setter ignores
				// values.
				get { return m_index >= m_owner.m_elements.Count; }
				set { }
			}

			[Browsable(false)]
			public bool PartiallyVisible
			{
				get { return true; }
			}

			public override string ToString()
			{
				// Convert.ToString turns a null key into an empty string.
				return Convert.ToString(Key);
			}
		}

		#endregion
	}
}
