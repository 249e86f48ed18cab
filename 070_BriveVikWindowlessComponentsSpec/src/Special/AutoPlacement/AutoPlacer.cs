using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Special.AutoPlacement
{
	/// <summary>
	/// Places components (labels, symbols, diagrams) inside the area each may take
	/// (<see cref="PlacedObject.AllowedArea"/>, e.g. the shape of its district) so that they do
	/// not overlap each other nor the components to respect. Components with little room are
	/// placed first; each one goes to the free position closest to where it is now.
	/// </summary>
	public class AutoPlacer
	{
		/// <summary>Candidate positions per axis inside the allowed area.</summary>
		private const int GridSteps = 12;

		public AutoPlacer()
		{
		}

		/// <summary>The components to place.</summary>
		public List<PlacedObject> Components { get; } = new List<PlacedObject>();

		/// <summary>Keep the placed components inside the visible part of their map.</summary>
		public bool RespectMapViewport { get; set; }

		/// <summary>Weight horizontal and vertical distances equally (otherwise horizontal moves are cheaper, as text reads sideways).</summary>
		public bool UseEqualXYWeight { get; set; }

		/// <summary>Components placed here become obstacles for the ones placed after them.</summary>
		public bool AddPlacedComponentsToRespect { get; set; } = true;

		public event ProgressEventHandler ProgressChanged;

		/// <summary>Obstacles in device coordinates.</summary>
		private readonly List<RectangleF> m_respectBounds = new List<RectangleF>();

		#region Adding components

		public void AddComponents(GeographicLayer gl)
		{
			if (gl == null)
				throw new ArgumentNullException(nameof(gl));
			AddComponents(DefaultAutoPlacerSelections.GetSelection(gl));
		}

		public void AddComponents(IEnumerable<MapObjectWrapper> wrappers)
		{
			foreach (var wrapper in wrappers)
			{
				if (wrapper == null)
					continue;
				Add(wrapper, (wrapper.Element as IFreePlaceableInShape)?.AllowedPlacementShape);
			}
		}

		public void AddComponents(IVirtualChildProvidingLayer vcpl)
		{
			if (vcpl == null)
				throw new ArgumentNullException(nameof(vcpl));
			AddComponents(DefaultAutoPlacerSelections.GetSelection(vcpl));
		}

		public void AddComponents(IEnumerable<IWindowlessComponent> components)
		{
			foreach (var wc in components)
			{
				if (wc == null)
					continue;
				Add(wc, GetAllowedArea(wc));
			}
		}

		public void AddComponents(WindowlessContainer wcon)
		{
			if (wcon == null)
				throw new ArgumentNullException(nameof(wcon));
			AddComponents(DefaultAutoPlacerSelections.GetSelection(wcon));
		}

		public void AddComponents(IEnumerable<WindowlessComponent> components)
		{
			AddComponents(components.Cast<IWindowlessComponent>());
		}

		/// <summary>The children of <paramref name="wcon"/> become obstacles.</summary>
		public void AddRespectComponents(WindowlessContainer wcon)
		{
			if (wcon == null)
				return;
			foreach (WindowlessComponent wc in wcon.Childs)
			{
				if (wc == null || wc.Deleted || !wc.Visible || wc.Location == null)
					continue;
				m_respectBounds.Add(ToDevice(wc, wc.Location).Bounds);
			}
		}

		private void Add(IWindowlessComponent wc, PolyPolygonF allowedArea)
		{
			if (wc.Location == null || wc.Location.Area <= 0)
				return;
			if (allowedArea == null)
				allowedArea = new PolyPolygonF(wc.Location.Bounds);
			Components.Add(new PlacedObject(wc, allowedArea));
		}

		/// <summary>The placement shape of the element behind a virtual child (null if it has none).</summary>
		private static PolyPolygonF GetAllowedArea(IWindowlessComponent wc)
		{
			if (wc is MapObjectWrapper wrapper)
				return (wrapper.Element as IFreePlaceableInShape)?.AllowedPlacementShape;
			if (wc is IVirtualChild vc && wc.Parent is GeographicLayer gl)
				return (gl.LogicalLayer?.Elements[vc.Key] as IFreePlaceableInShape)?.AllowedPlacementShape;
			return null;
		}

		#endregion

		#region Placement

		public void DoPlacement()
		{
			var ordered = Components.OrderBy(po => po.Priority).ToList();
			var placed = new List<RectangleF>(m_respectBounds);
			var actionId = Guid.NewGuid();

			for (int i = 0; i < ordered.Count; i++)
			{
				var po = ordered[i];
				var args = new ProgressEventArgs(this, null, 100f * i / Math.Max(1, ordered.Count), false, actionId) { CancelSupported = true };
				ProgressChanged?.Invoke(this, args);
				if (args.Cancel)
					throw new OperationCanceledException();

				var location = PlaceOne(po, placed);
				if (location != null)
				{
					po.Location = location;
					po.Component.Location = location;
				}
				if (AddPlacedComponentsToRespect)
					placed.Add(ToDevice(po.Component, po.Location).Bounds);
			}

			ProgressChanged?.Invoke(this, new ProgressEventArgs(this, null, 100f, true, actionId));
		}

		/// <summary>
		/// The best location for one component, or null when it can stay where it is.
		/// </summary>
		private ParallelogramF PlaceOne(PlacedObject po, List<RectangleF> obstacles)
		{
			var current = po.Location;
			var shape = po.UseLocationAsShape ? new PolyPolygonF(current.Bounds) : po.AllowedArea;
			if (current == null || shape == null)
				return null;

			var box = current.Bounds;
			var center = new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);
			RectangleF? viewport = RespectMapViewport ? GetVisibleDeviceArea(po.Component) : null;

			RectangleF area = shape.BoundingBox;
			ParallelogramF best = null;
			double bestCost = double.MaxValue;

			foreach (var candidate in GetCandidateCenters(area, shape, center))
			{
				var moved = Move(current, candidate.X - center.X, candidate.Y - center.Y);
				var device = ToDevice(po.Component, moved).Bounds;
				if (viewport.HasValue && !viewport.Value.Contains(device))
					continue;
				if (obstacles.Any(o => o.IntersectsWith(device)))
					continue;

				double dx = candidate.X - center.X, dy = candidate.Y - center.Y;
				double cost = UseEqualXYWeight ? dx * dx + dy * dy : dx * dx * 0.5 + dy * dy;
				if (cost < bestCost)
				{
					bestCost = cost;
					best = moved;
				}
			}
			// Without a free position the component stays where it is.
			return best;
		}

		/// <summary>The current centre (if allowed), the centroid and a grid over the allowed area.</summary>
		private static IEnumerable<PointF> GetCandidateCenters(RectangleF area, PolyPolygonF shape, PointF current)
		{
			if (shape.Contains(current))
				yield return current;
			var centroid = shape.Centroid;
			if (shape.Contains(centroid))
				yield return centroid;
			for (int ix = 0; ix <= GridSteps; ix++)
			{
				for (int iy = 0; iy <= GridSteps; iy++)
				{
					var pt = new PointF(area.X + area.Width * ix / GridSteps, area.Y + area.Height * iy / GridSteps);
					if (shape.Contains(pt))
						yield return pt;
				}
			}
		}

		private static ParallelogramF Move(ParallelogramF p, float dx, float dy)
		{
			var m = new Matrix();
			m.Translate(dx, dy);
			return p.Transform(m);
		}

		/// <summary>A location in the parent's coordinates, in device coordinates.</summary>
		private static ParallelogramF ToDevice(IWindowlessComponent wc, ParallelogramF location)
		{
			var outer = (wc as WindowlessComponent)?.OuterCompositeTransform;
			return outer == null ? location : location.Transform(outer);
		}

		/// <summary>The visible part of the map the component is on, in device coordinates.</summary>
		private static RectangleF? GetVisibleDeviceArea(IWindowlessComponent wc)
		{
			var ga = (wc as WindowlessComponent)?.FindTypedParent<GeographicArea>();
			if (ga?.Location == null)
				return null;
			return ToDevice(ga, ga.Location).Bounds;
		}

		#endregion
	}
}
