/*
 * Lets a report iterate over the elements of a geographic layer's logical layer, with page n being
 * element n. Bounds, shapes, keys and names are read directly from the layer's elements. Page
 * preparation and restoration are delegated to an ElementPageSupport instance, which receives this
 * controller's bounds and map-matrix methods. Count and IsValid tolerate a missing or deleted
 * layer, while the other members expect a valid layer.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;


namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class GeographicLayerIterationController : IIterationController
	{
		public bool IsValid
		{
			get { return this.Layer != null && !Layer.Deleted && Layer.LogicalLayer != null; }
		}

		public GeographicLayer Layer { get; set; }

		public int Count
		{
			get
			{
				if (!this.IsValid)
					return 0;

				return (int)this.Layer.LogicalLayer.Elements.Count;
			}
		}

		public string EntitySingularName
		{
			get { return this.Layer.LogicalLayer.GetEntityName(Maps.Providers.EntityNameArgs.Singular); }
		}

		/// <summary>
		/// An element is displayable only when three conditions hold. It must be partially visible.
		/// Its placement, transformed by the layer transform, must intersect the map viewport
		/// bounds. Its untransformed placement must have a non-empty area.
		/// </summary>
		public bool IsElementDisplayable(uint n)
		{
			if (!this.Layer.LogicalLayer.Elements[n].PartiallyVisible)
				return false;

			RectangleF rect = this.Layer.LogicalLayer.Elements[n].ParentPlacement;
			rect = rect.TransformRect(this.Layer.Transform);

			if (!rect.IntersectsWith(this.Layer.GeographicArea.Viewport.Bounds))
				return false;

			if (RectangleOps.IsAreaEmpty(this.Layer.LogicalLayer.Elements[n].ParentPlacement))
				return false;

			return true;
		}

		public RectangleF GetElementBounds(uint n)
		{
			return this.Layer.LogicalLayer.Elements[n].ParentPlacement;
		}

		public PolyPolygonF GetElementShape(uint n)
		{
			return this.Layer.LogicalLayer.Elements[n].Shape;
		}

		public Matrix GetMatrixToMap(GeographicArea ga)
		{
			return ga.GetChildSpecificTransform(this.Layer);
		}

		public bool SupportElementKeys
		{
			get { return true; }
		}

		public object GetElementKey(uint n)
		{
			return this.Layer.LogicalLayer.Elements[n].Key;
		}

		public bool SupportElementNames
		{
			// Names are offered only for area layers, although GetElementName answers for any
			// element implementing INameProperty.
			get { return this.Layer.LogicalLayer is ILogicalAreaLayer; }
		}

		public string GetElementName(uint n)
		{
			INameProperty np = this.Layer.LogicalLayer.Elements[n] as INameProperty;
			if (np != null)
				return np.Name;
			return null;
		}
	
		#region Seiten (Seite n ist Element n)

		private readonly ElementPageSupport m_pageSupport = new ElementPageSupport();

		public bool IsPageDisplayable(int n)
		{
			// The range check runs first, so IsElementDisplayable is never indexed out of range.
			// For an invalid layer Count is 0, so every page is rejected.
			return n >= 0 && n < this.Count && this.IsElementDisplayable((uint)n);
		}

		public IOuputState PreparePage(PreparePageArgs args)
		{
			// The page support gets this controller's bounds and matrix methods to place element n
			// on the map.
			return m_pageSupport.PreparePage(this, args, this.GetElementBounds, this.GetMatrixToMap);
		}

		public void RestorePage(RestorePageArgs args)
		{
			m_pageSupport.RestorePage(args);
		}

		public int LastPreparedPageIndex
		{
			get { return m_pageSupport.LastPreparedPageIndex; }
		}

		/// <summary>Name des Elements, sonst Objektbezeichnung und laufende Nummer.</summary>
		public string GetPageCaption(int n)
		{
			string name = this.SupportElementNames ? this.GetElementName((uint)n) : null;
			// Page numbers in the fallback start at one: unnamed element 2 gives the singular
			// entity name followed by 3.
			return !string.IsNullOrEmpty(name) ? name : this.EntitySingularName + " " + (n + 1);
		}

		/// <summary>Schlüssel des Elements als Text.</summary>
		public string GetPageTag(int n)
		{
			object key = this.GetElementKey((uint)n);
			// A null key falls back to the page index, so page 4 gives "4".
			return key == null ? n.ToString() : key.ToString();
		}

		#endregion
	}
}
