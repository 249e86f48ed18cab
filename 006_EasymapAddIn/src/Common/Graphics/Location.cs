using Easymap.AddIn.Common.Geometry;
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

namespace Easymap.AddIn.Common.Graphics
{
	/// <summary>
	/// Defines a four-cornered shape that may have unequal opposite sides and 
	/// unequal adjacent interior angles. The shape can have any position 
	/// within two-dimensional space.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(COM.ILocation))]
	public sealed class Location: BaseObject, COM.ILocation, ICloneable, IComparable
	{
		/// <summary>
		/// The parallelogram is kept, not copied, so Origin and Pivot setters and Normalize change
		/// the caller's instance too.
		/// </summary>
		internal Location (ParallelogramF par)
		{
			ParallelogramF = par;
		}

		internal ParallelogramF ParallelogramF { get; private set; }

		#region ICloneable
		/// <summary>
		/// Creates a deep copy of this ILocation.
		/// </summary>
		/// <returns>A clone of this object</returns>
		public object Clone ()
		{
			// Clone copies the parallelogram, so changing the clone leaves this Location
			// unchanged.
			return new Location (ParallelogramF.CloneTyped());
		}

		#endregion ICloneable

		#region IComparable
		/// <summary>
		/// Determines a deterministic sequence to instances of ILocation
		/// (Only needed for special cases like sorting in a SortedList)
		/// </summary>
		/// <param name="obj">object in this function needs to be an instance of <see cref="Location"/></param>
		/// <returns>integer indication the sequence (1, 0, -1)</returns>
		public int CompareTo(object obj)
		{
			if (obj is Location)
				return ParallelogramF.CompareTo (((Location)obj).ParallelogramF);

			// Anything that is not a Location goes straight to the parallelogram's own comparison.
			return ParallelogramF.CompareTo(obj);
		}

		#endregion

		#region ILocation Members
		public RectangleF Bounds 
		{
			get 
			{
				return (RectangleF)ParallelogramF.Bounds.ToGDI();
			}
		}
		
		public double AngleAtOrigin 
		{
			get 
			{
				return ParallelogramF.AngleAtOrigin;
			}
		}

		public double Area 
		{
			get 
			{
				return ParallelogramF.Area;
			}
		}

		public bool Contains (PointF point)
		{
			return ParallelogramF.Contains (((System.Drawing.PointF)point).FromGDI());
		}
		
		/// <summary>
		/// Gets corners of this parallelogram.
		/// </summary>
		public PointF[] Corners 
		{
			get 
			{
				// Corners are converted into a new array on every read, so changing the array does
				// not move the shape.
				List <PointF> corners = new List<PointF> (ParallelogramF.Corners.Select (
					pt => (PointF)pt.ToGDI()));
				return corners.ToArray();
			}
		}

		public float Height 
		{
			get 
			{
				return ParallelogramF.Height;
			}
		}

		public bool IsNormalized 
		{
			get 
			{
				return ParallelogramF.IsNormalized;
			}
		}

		public Location Flip ()
		{
			// Flip, Normalized, Mirror, Union, Scale, Translate, Transform and StretchIntoRect
			// wrap the parallelogram they get back and never replace this instance's one.
			var result = new Location (ParallelogramF.Flip());
			return result;
		}

		public Location Normalized 
		{
			get 
			{
				var result = new Location (ParallelogramF.Normalized);
				return result;
			}
		}

		public PointF Origin 
		{
			get 
			{
				return (PointF)ParallelogramF.Origin.ToGDI();
			}
			set 
			{
				ParallelogramF.Origin = ((System.Drawing.PointF)value).FromGDI();
			}
		}

		public PointF Pivot 
		{
			get 
			{
				return (PointF)ParallelogramF.Pivot.ToGDI();
			}

			set 
			{
				ParallelogramF.Pivot = ((System.Drawing.PointF)value).FromGDI();
			}
		}

		public float Width 
		{
			get 
			{
				return ParallelogramF.Width;
			}
		}

		public bool IsEmpty 
		{
			get 
			{
				return ParallelogramF.IsEmpty();
			}
		}

		public bool IsRectangle
		{
			get 
			{
				return ParallelogramF.IsRectangle();
			}
		}

		public bool IsValid 
		{
			get 
			{
				return ParallelogramF.IsValid();
			}
		}

		public static Location Empty 
		{
			get 
			{
				// Each read returns a new instance, so changing one does not affect later reads.
				return new Location (ParallelogramF.Empty);
			}
		}

		public void Normalize()
		{
			// Unlike Normalized, this changes the shape in place.
			ParallelogramF.Normalize();
		}

		public Location StretchIntoRect (RectangleF rect)
		{
			var result = new Location (ParallelogramF.StretchIntoRect (((System.Drawing.RectangleF)rect).FromGDI()));
			return result;
		}

		public Location Mirror()
		{
			var result = new Location (ParallelogramF.Mirror());
			return result;
		}

		public Location Union (Location loc)
		{
			// A null loc throws NullReferenceException here.
			var result = new Location (ParallelogramF.Union (loc.ParallelogramF));
			return result;
		}

		public Location Scale (float sx, float sy)
		{
			var result = new Location (ParallelogramF.Scale (sx, sy));
			return result;
		}

		public Location Translate (float dx, float dy)
		{
			var result = new Location (ParallelogramF.Translate (dx, dy));
			return result;
		}

		public Location Transform (Matrix m)
		{
			var result = new Location (ParallelogramF.Transform((BriveVik.Drawing.Drawing2D.Matrix)m));
			return result;
		}

		#endregion 

		#region Static Functions

		/// <summary>
		/// Retrieves the center point of the specified rectangle.
		/// </summary>
		/// <param name="rect">The test rectangle.</param>
		/// <returns>The point center of the specified rectangle.</returns>
		public PointF GetCenter (RectangleF rect)
		{
			// GetCenter is an instance method despite its region name, so COM callers need a
			// Location to call it.
			return (PointF)RectangleOps.GetCenter((System.Drawing.RectangleF)rect);
		}

		#endregion

		#region Static Operations

		/// <summary>
		/// Do physical map to screen on a rectangle.
		/// Returns a rectangle with same ratio width/lenght as PhysicalMap.
		/// This happen by enlarging one size.
		/// Maximize of rt + margins
		/// </summary>
		/// <param name="master">Master rectangle.</param>
		/// <param name="rt">Rectangle to fit.</param>
		/// <returns>The new fitted rectangle.</returns>
		public RectangleF IsotropicFit (RectangleF master, RectangleF rt)
		{
			return (RectangleF)RectangleFExtensions.IsotropicFit (((System.Drawing.RectangleF)master).FromGDI(), ((System.Drawing.RectangleF)rt).FromGDI()).ToGDI();
		}

		/// <summary>
		/// C# implementation of the Isotropic fit algorithm.
		/// </summary>
		/// <param name="master">Master rectangle.</param>
		/// <param name="rt">Rectangle to fit.</param>
		/// <returns>The new fitted rectangle.</returns>
		public RectangleF IsotropicFitEnlarge (RectangleF master, RectangleF rt)
		{
			return (RectangleF)RectangleFExtensions.IsotropicFitEnlarge (((System.Drawing.RectangleF)master).FromGDI(), ((System.Drawing.RectangleF)rt).FromGDI()).ToGDI();
		}

		/// <summary>
		/// Scale a <see cref="RectangleF"/>.
		/// </summary>
		/// <param name="rt"><see cref="RectangleF"/> to be scaled.</param>
		/// <param name="sx">Horizontal scale factor.</param>
		/// <param name="sy">Vertical scale factor.</param>
		/// <returns>The scaled rectangle.</returns>
		public RectangleF Scale (RectangleF rt, float sx, float sy)
		{
			return (RectangleF)BriveVik.Drawing.RectangleFExtensions.Scale(((System.Drawing.RectangleF)rt).FromGDI(), sx, sy).ToGDI();
		}


		/// <summary>
		/// Transform a point coordinate using a specified <see cref="Matrix"/>.
		/// </summary>
		/// <param name="pt"><see cref="PointF"/> to be transformed.</param>
		/// <param name="m"><see cref="Matrix"/>.</param>
		/// <returns>A <see cref="PointF"/> in the new coordinate space.</returns>
		public System.Drawing.PointF TransformPoint (System.Drawing.PointF pt, Matrix m)
		{
			// This overload takes System.Drawing types directly; the one below casts the add-in
			// types to them.
			return PointOps2.TransformPoint (pt, (System.Drawing.Drawing2D.Matrix)m);
		}

		/// <summary>
		/// Transform a point coordinate using a specified <see cref="Matrix"/>.
		/// </summary>
		/// <param name="pt"><see cref="PointF"/> to be transformed.</param>
		/// <param name="m"><see cref="Matrix"/>.</param>
		/// <returns>A <see cref="PointF"/> in the new coordinate space.</returns>
		public PointF TransformPoint (PointF pt, Matrix m)
		{
			return (PointF)PointOps2.TransformPoint ((System.Drawing.PointF)pt, (System.Drawing.Drawing2D.Matrix)m);
		}

		/// <summary>
		/// Transform a rectangle using a specified <see cref="Matrix"/>.
		/// </summary>
		/// <param name="rect"><see cref="RectangleF"/> to be transformed.</param>
		/// <param name="m"><see cref="Matrix"/>.</param>
		/// <returns>A <see cref="RectangleF"/> in the new coordinate space.</returns>
		public RectangleF TransformRect (RectangleF rect, Matrix m)
		{
			return (RectangleF)RectangleOps.TransformRect ((System.Drawing.RectangleF)rect, (System.Drawing.Drawing2D.Matrix)m);
		}

		#endregion
	}
}
