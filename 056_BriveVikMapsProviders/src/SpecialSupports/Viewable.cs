using System;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// EventArgs for the IZoomDependentPainter.VisibilityRequested Event
	/// </summary>
	public class VisibilityRequestEventArgs : EventArgs
	{
		/// <summary>
		/// The requested visibility height is filled in the zoom dependent painter.
		/// </summary>
		public float Visibility;

		/// <summary>
		/// The output Scale (1:Scale)
		/// </summary>
		public double OutputScale;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="VisibilityRequestEventArgs"/> is handled.
		/// </summary>
		/// <value>
		///   <c>true</c> if handled; otherwise, <c>false</c>.
		/// </value>
		public bool Handled;
	}

	/// <summary>
	/// Utility functions for zoom dependent painter and other painters.
	/// </summary>
	/// <remarks>This is done as a helper class to avoid a more complicated class heredity</remarks>
	public static class ZoomDependentPainterHelper
	{
		/// <summary>
		/// Without a spatial reference the coordinates are taken as meters, so the factor is 1.
		/// </summary>
		private static double GetCoordinatesPerMeter(RectangleF boundingBox, SpatialReference projectionSettings)
		{
			if (projectionSettings == null)
				return 1;

			var result = DistanceCalculation.GetCenterpointCoordinatesPerMeter(boundingBox, projectionSettings);
			return result.Average;
		}

		/// <summary>
		/// Gets the massstab fallback. First the boundingBox must be transformed into projectionSettings (if not equal), then the coordinates per meter is determined. Then the transformation of the IGraphics is used to determine the mass (in pixels) per meter, then the projection factor (coordinates per meter).
		/// </summary>
		/// <param name="g">The graphics.</param>
		/// <param name="boundingBox">The bounding box (in world coodinates).</param>
		/// <param name="projectionSettings">The projection settings.</param>
		/// <returns>the scale value.</returns>
		public static double GetMassstabFallback(BriveVik.Drawing.IGraphics g, RectangleF boundingBox, SpatialReference projectionSettings)
		{
			// Elements[0] is the x scale in pixels per world unit. Dividing by pixels per meter,
			// which is units per meter × dpi × 39.37 inches per meter, gives the scale as a
			// fraction. Example: 96 dpi at 1 unit per meter and Elements[0] = 0.003779 gives
			// 0.001, which is 1:1000.
			double result = (g == null ? 1 : g.Transform.Elements[0] / (GetCoordinatesPerMeter(boundingBox, projectionSettings) * g.DpiXSpecified * 39.3700787));
			return result;
		}

		/// <summary>
		/// Gets the massstab fallback.
		/// </summary>
		/// <param name="g">The graphics.</param>
		/// <param name="coordinatesPerMeter">The projection factor (coordinates per meter).</param>
		/// <returns></returns>
		public static double GetMassstabFallback(BriveVik.Drawing.IGraphics g, double coordinatesPerMeter)
		{
			// This is the same formula with a precomputed factor. A null g yields 1.
			double result = (g == null ? 1 : g.Transform.Elements[0] / (coordinatesPerMeter * g.DpiXSpecified * 39.3700787));
			return result;
		}

		/// <summary>
		/// Gets the massstab (to be used to determine whether the object should be visible). If set, the event VisibilityRequested is invoked to adjust the result.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="g">The graphics.</param>
		/// <param name="currentVisibilityRequested">The current visibility requested.</param>
		/// <param name="defaultMassstab">The default massstab fallback.</param>
		/// <returns>the scale value.</returns>
		public static double GetMassstab(IZoomDependentPainter sender, BriveVik.Drawing.IGraphics g, MulticastDelegate currentVisibilityRequested, double defaultMassstab)
		{
			// The clip size seeds args.Visibility for the handlers. The value a handler writes
			// back into it is not used afterwards.
			float MinimalHeightForSortieren = (float)(g == null ? 1 : Math.Max(g.ClipBounds.Width, g.ClipBounds.Height));
			double result = defaultMassstab;
			if (currentVisibilityRequested != null)
			{
				VisibilityRequestEventArgs args = new VisibilityRequestEventArgs();
				args.Visibility = MinimalHeightForSortieren;
				args.OutputScale = result;
				try
				{
					// Any exception thrown by a handler is swallowed. OutputScale is then left at
					// the default or at the last value assigned before the failure.
					currentVisibilityRequested.DynamicInvoke(new object[2] { sender, args });
					MinimalHeightForSortieren = args.Visibility;
					result = args.OutputScale;
				}
				catch (Exception)
				{
				}
			}
			return result;
		}
	}
}
