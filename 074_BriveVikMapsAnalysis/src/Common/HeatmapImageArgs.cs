using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Argument-Objekt für das Zeichnen auf ein Image
	/// </summary>
	[DebuggerDisplay("ImageSize = {ImageSize}, CoordinateBounds = {CoordinateBounds}")]
	public class HeatmapImageArgs
	{
		#region Ctor

		/// <summary>
		/// Defaults: colorizing on, 100 coordinates per centimetre, and no scaling of radius or
		/// bitmap.
		/// </summary>
		public HeatmapImageArgs(IDrawingFactory fact)
		{
			Colorize = true;
			FactorCoordinatesPerCm = 100;
			ScaleRadius = 1;
			InverseBitmapScale = 1;
			DrawingFactory = fact;
		}

		public IDrawingFactory DrawingFactory { get; private set; }

		#endregion

		#region Public Properties

		/// <summary>
		/// Größe des Bildes, auf das gezeichnet werden soll
		/// </summary>
		public Size ImageSize { get; set; }

		public bool AllowAutoScaleImageSize { get; set; }

		/// <summary>
		/// Invers-Skalierung des Bitmap-Objektes, falls die Geschwindigkeit des Berechnens leidet.
		/// </summary>
		public int InverseBitmapScale { get; set; }

		/// <summary>
		/// Koordinatengrenzen die in das Bild abgebildet werden sollen
		/// </summary>
		public IGeoBounds CoordinateBounds { get; set; }

		public SpatialReference ProjectionSettings { get; set; }

		public double CoordinatesPerMeterForMissingProj { get; set; }

		public bool AlwaysUseCoordinatesPerMeter { get; set; }

		public IMask Mask { get; set; }

		#endregion

		#region Private fields

		private IEnumerable<SymbolInfo> m_midpoints;
		private RectangleF m_cachedBounds;

		#endregion

		/// <summary>
		/// Transverse Mercator projections always use the coordinates-per-meter factor. With no
		/// projection the flag stays unchanged.
		/// </summary>
		public void SetAlwaysUseCoordinatesPerMeterIfTransMerc()
		{
			if(ProjectionSettings == null) return;
			if(ProjectionSettings.ProjectionParameter == "tmerc")
				AlwaysUseCoordinatesPerMeter = true;
		}

		/// <summary>
		/// Transformation, die Bildpixel in Koordinaten umrechen
		/// </summary>
		public Matrix TransformImageToCoordinates
		{
			get
			{
				// The Y range is flipped because image rows grow downward and map Y grows upward.
				var target = CoordinateBounds.ToRectangle(ProjectionSettings);
				target.Y = target.Y + target.Height;
				target.Height = -target.Height;

				var source = new RectangleF(PointF.Empty, ImageSize);
				return source.GetTransformation(target);
			}
		}

		/// <summary>
		/// Transformation, die Koordinaten in Bildpixel umrechnen
		/// </summary>
		public Matrix TransformCoordinatesToImage
		{
			get
			{
				// The Y axis is flipped in the same way as in TransformImageToCoordinates, so the
				// two matrices are inverses of each other.
				var source = CoordinateBounds.ToRectangle(ProjectionSettings);
				source.Y = source.Y + source.Height;
				source.Height = -source.Height;

				var target = new RectangleF(PointF.Empty, ImageSize);
				return source.GetTransformation(target);
			}
		}

		/// <summary>
		/// has to be set depending on the Features within the aggregation area.
		/// the framework has to call this property once before doing the calculation.
		/// </summary>
		public IEnumerable<SymbolInfo> Midpoints
		{
			get { return m_midpoints; }
			// A new midpoint set discards the cached bounds, so MidpointsBounds is computed again
			// on next read.
			set
			{
				m_midpoints = value;
				m_cachedBounds = RectangleF.Empty;
			}
		}

		public bool Colorize { get; set; }

		public float FactorCoordinatesPerCm { get; set; }

		public float ScaleRadius { get; set; }

		public bool UsesScaledRadius { get; set; }

		/// <summary>
		/// Computed once and cached. Bounds that are empty, such as a single point, are not cached
		/// and are computed again on every read.
		/// </summary>
		public RectangleF MidpointsBounds
		{
			get
			{
				if(Midpoints == null || Midpoints.IsEmpty())
					return RectangleF.Empty;
				if(!m_cachedBounds.IsEmpty)
					return m_cachedBounds;

				var mptsCoords = Midpoints.Select((_mp) => _mp.Midpoint);
				m_cachedBounds = new RectangleF(mptsCoords);
				return m_cachedBounds;
			}
		}
	}
}
