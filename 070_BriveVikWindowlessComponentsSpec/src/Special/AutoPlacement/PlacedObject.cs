/*
 * Holds one component for auto-placement together with the area it may occupy, its location as
 * taken at construction, and a priority.
 */
using System;

using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;


namespace BriveVik.WindowlessComponents.Special.Special.AutoPlacement
{
	[System.Diagnostics.DebuggerDisplay("Component={Component}, AllowedArea={AllowedArea}, Type={GetType()}")]
	public class PlacedObject
	{
		public IWindowlessComponent Component;
		public PolyPolygonF AllowedArea;
		public ParallelogramF Location;
		public double Priority;
		public bool UseLocationAsShape;

		public PlacedObject(IWindowlessComponent Component, PolyPolygonF AllowedArea)
		{
			this.Component = Component;
			this.AllowedArea = AllowedArea;
			Location = Component.Location;
			// For example, an allowed area of 200 and a component area of 50 give a priority of 4,
			// so more room per unit of size means a higher value.
			Priority = AllowedArea.Area / Component.Location.Area;
		}
	}
}
