using System.Globalization;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
	/// <summary>
	/// TIFF-Export mit Georeferenz: die Bildpunkte werden über den Viewport, das exportierte Objekt
	/// (ExportRoot) und die Karte (GeographicArea) auf Kartenkoordinaten abgebildet. Die Georeferenz
	/// wird als World-File (.tfw) neben die Datei geschrieben.
	/// </summary>
	public class GEOTIFFImageFormat : TiffImageFormatEx
	{
		// Bildpunkt (Mitte des linken oberen Pixels, ein Pixel nach rechts, ein Pixel nach unten) in Kartenkoordinaten
		private PointF[] m_geoPoints;
		private bool m_recalcAtPaint = true;

		public GEOTIFFImageFormat(IDrawingFactory fact)
			: base(fact)
		{
		}

		/// <summary>
		/// Das exportierte Objekt; sein Location-Koordinatensystem ist das des Viewports.
		/// </summary>
		public WindowlessComponent ExportRoot { get; set; }

		/// <summary>
		/// Die Karte, deren Koordinaten die Georeferenz bestimmen.
		/// </summary>
		public GeographicArea GeographicArea { get; set; }

		/// <summary>
		/// Beim nächsten Zeichnen die Georeferenz aus Viewport und Bildgröße neu bestimmen
		/// (nach dem streifenweisen Export stehen Viewport und Höhe wieder auf dem ganzen Bild).
		/// </summary>
		public void RecalcMatrixAtPaint()
		{
			m_recalcAtPaint = true;
			RecalcMatrix();
		}

		protected override void OnDraw(DrawImageEventArgs e)
		{
			if (m_recalcAtPaint || m_geoPoints == null)
			{
				RecalcMatrix();
				m_recalcAtPaint = false;
			}
			base.OnDraw(e);
		}

		private void RecalcMatrix()
		{
			m_geoPoints = null;
			if (Viewport == null || GeographicArea == null || ExportRoot == null || Width <= 0 || Height <= 0)
				return;

			Matrix pixelToViewport = new ParallelogramF(new RectangleF(0, 0, Width, Height)).GetTransformation(Viewport);
			Matrix areaToRoot = GeographicArea.GetCompositeTransform(ExportRoot);
			if (areaToRoot == null || !areaToRoot.IsInvertible)
				return;
			Matrix rootToArea = areaToRoot.Inverted();
			Matrix areaToGeo = GeographicArea.InverseTransform;

			var pixels = new[] { new PointF(0.5f, 0.5f), new PointF(1.5f, 0.5f), new PointF(0.5f, 1.5f) };
			var geo = new PointF[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
			{
				PointF pt = pixelToViewport.TransformPoint(pixels[i]);
				pt = rootToArea.TransformPoint(pt);
				if (areaToGeo != null)
					pt = areaToGeo.TransformPoint(pt);
				geo[i] = pt;
			}
			m_geoPoints = geo;
		}

		protected override void OnAfterSaveToFile(SaveImageToFileEventArgs e, string writtenFilename)
		{
			if (m_geoPoints == null)
				RecalcMatrix();
			if (m_geoPoints != null && !string.IsNullOrEmpty(writtenFilename))
				WriteWorldFile(writtenFilename);
			base.OnAfterSaveToFile(e, writtenFilename);
		}

		/// <summary>
		/// World-File: Pixelgröße x, Drehung y, Drehung x, Pixelgröße y, Mitte des linken oberen Pixels.
		/// </summary>
		private void WriteWorldFile(string tifFilename)
		{
			PointF p00 = m_geoPoints[0], p10 = m_geoPoints[1], p01 = m_geoPoints[2];
			double[] values =
			{
				p10.X - p00.X, p10.Y - p00.Y,
				p01.X - p00.X, p01.Y - p00.Y,
				p00.X, p00.Y,
			};
			using (var w = new StreamWriter(Path.ChangeExtension(tifFilename, ".tfw")))
			{
				foreach (double v in values)
					w.WriteLine(v.ToString("R", CultureInfo.InvariantCulture));
			}
		}
	}
}
