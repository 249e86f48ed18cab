namespace BriveVik.Drawing
{
	using System;
	using System.ComponentModel;


	/// <summary>
	/// Zu diversen Umrechnungen bzw. Verarbeitung der PageUnit
	/// </summary>
	public class GraphicsExtensions
	{
		/// <summary>Liefert den Umrechnungsfaktor für die aktuelle PageUnit (Page-Koordinaten -> Device-Koordinaten)</summary>
		[Description("Liefert den Umrechnungsfaktor für die aktuelle PageUnit (Page-Koordinaten -> Device-Koordinaten)")]
		public static SizeF GetPageUnitFactor(IGraphics g)
		{
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			// Pixel maps one-to-one, so the point transform is skipped.
			if (g.PageUnit == GraphicsUnit.Pixel)
			{
				SizeF s = new SizeF(1, 1);
				return s;
			}

			// Transforms the origin and unit points along X and Y by 100, so any page-to-device
			// scale shows in the difference. The 100 keeps float rounding small.
			var p = new PointF[3];
			p[0].X = 0;
			p[0].Y = 0;
			p[1].X = 100;
			p[1].Y = 0;
			p[2].X = 0;
			p[2].Y = 100;
			g.TransformPoints(Drawing2D.CoordinateSpace.Page, Drawing2D.CoordinateSpace.Device, p);

			double dNewWidth = p[1].X;
			float fWidthFactor = (float)(dNewWidth - p[0].X) / 100f;

			double dNewHeight = p[2].Y;
			float fHeightFactor = (float)(dNewHeight - p[0].Y) / 100f;
			var factor = new SizeF(fWidthFactor, fHeightFactor);
			return factor;
		}

		/// <summary>Ändert die Page-Unit des Grafikobjekts und passt die Transform so an, dass die Ausgabe immer noch gleich erfolgt.</summary>
		[Description("Ändert die Page-Unit des Grafikobjekts und passt die Transform so an, dass die Ausgabe immer noch gleich erfolgt.")]
		public static void ChangePageUnitWithTransformAdjustment(IGraphics g, GraphicsUnit pageUnit)
		{
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			// World is not a page unit, so it is rejected.
			if (pageUnit == GraphicsUnit.World)
			{
				throw new ArgumentOutOfRangeException("pageUnit");
			}

			if (g.PageUnit != pageUnit)
			{
				// The old factor must be measured before PageUnit changes, because
				// GetPageUnitFactor reads the current unit.
				SizeF oldPageUnitFactor = GetPageUnitFactor(g);
				g.PageUnit = pageUnit;
				SizeF newPageUnitFactor = GetPageUnitFactor(g);

				// The ratio of device units per page unit, new over old. For example, going from
				// Point (1/72 inch) to Inch at 96 dpi gives about 96 / 1.333, which is 72, so the
				// scale compensates for the larger unit.
				float fWidthFactor = (float)(((double)newPageUnitFactor.Width) / ((double)oldPageUnitFactor.Width));
				float fHeightFactor = (float)(((double)newPageUnitFactor.Height) / ((double)oldPageUnitFactor.Height));

				float fOldOffsetX = g.Transform.OffsetX;
				float fOldOffsetY = g.Transform.OffsetY;
				// Reset Transform on both sides
				g.TranslateTransform(-fOldOffsetX, -fOldOffsetY, Drawing2D.MatrixOrder.Append);
				// Scale
				g.ScaleTransform(fWidthFactor, fHeightFactor);
				// Re-applies the old offset scaled by the factor, appended so the translation
				// happens after the scale and the origin stays at the same device position.
				g.TranslateTransform((float)(((double)fOldOffsetX) * fWidthFactor),				(float)(((double)fOldOffsetY) * fHeightFactor), Drawing2D.MatrixOrder.Append);
			}
		}
	}


	/// <summary>
	/// Zu diversen Umrechnungen bzw. Verarbeitung der PageUnit
	/// </summary>
	public class PageUnitCalculations
	{
		/// <summary>Liefert den Umrechnungsfaktor zwischen 2 Page-Units</summary>
		[Description("Liefert den Umrechnungsfaktor zwischen 2 Page-Units")]
		public static float GetFactor(GraphicsUnit guFrom, GraphicsUnit guTo, float fDpi)
		{
			if (guFrom == guTo)
			{
				return 1;
			}

			float fFactor = GetUnitPerInchFactor(guFrom, fDpi);
			float fFactorIn2 = GetUnitPerInchFactor(guTo, fDpi);
			// Both factors are in inches per unit. For example, Inch to Point is 1 / (1/72) = 72.
			float fFactor2 = fFactor / fFactorIn2;
			return fFactor2;
		}

		/// <summary>Liefert den Umrechnungsfaktor zwischen eine Page-Unit und GraphicsUnit.Inch</summary>
		[Description("Liefert den Umrechnungsfaktor zwischen eine Page-Unit und GraphicsUnit.Inch")]
		public static float GetUnitPerInchFactor(GraphicsUnit gu, float fDpi)
		{
			if (fDpi <= 0)
			{
				throw new ArgumentOutOfRangeException("fDpi");
			}

			switch (gu)
			{
				case GraphicsUnit.Display: return 0.01f; // 1 / 100 inch
				// Only Pixel depends on the dpi, but the dpi check applies to every unit.
				case GraphicsUnit.Pixel: return 1 / fDpi; // 1 pixel = 1 / dpi inch
				case GraphicsUnit.Point: return 1 / 72f; // 1 point = 1 / 72 inch
				case GraphicsUnit.Inch: return 1;
				case GraphicsUnit.Document: return 1 / 300f; // 1 / 300 inch
				// This is about 1/25.4, rounded to five decimals, so results differ slightly from
				// exact millimetres.
				case GraphicsUnit.Millimeter: return 0.03937f; //   1/25.4;
				default:
					throw new ArgumentOutOfRangeException("gu");
			}
		}
	}
}
