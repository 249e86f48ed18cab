/*
 * Property-grid editor that paints a small preview image for a ChartSizingModel value: each of the
 * three handled enum cases maps to a preloaded bitmap, which is scaled into the cell bounds with
 * bilinear interpolation.
 */
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Charts.EditorHelper
{
	[PreferredDisplaySize(32, 16)]
	class ChartSizingModelEditor : LTTypeEditor
	{
		/// <summary>
		/// These static initializers load each bitmap once, when the class is first used, and every
		/// paint call shares them.
		/// </summary>
		public static BriveVik.Drawing.IBitmap s_fest = ResourceLoader.LoadBitmap("Resources/prop_fest_small.png", typeof(ChartSizingModelEditor), BriveVik.Drawing.Factories.Instance);
		public static BriveVik.Drawing.IBitmap s_linear = ResourceLoader.LoadBitmap("Resources/prop_linear_small.png", typeof(ChartSizingModelEditor), BriveVik.Drawing.Factories.Instance);
		public static BriveVik.Drawing.IBitmap s_quad = ResourceLoader.LoadBitmap("Resources/prop_quadratisch_small.png", typeof(ChartSizingModelEditor), BriveVik.Drawing.Factories.Instance);

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(BriveVik.Drawing.Design.PaintValueEventArgs e)
		{
			base.PaintValue(e);

			if (e.Value == null) return;

			BriveVik.Drawing.IBitmap reprobild = null;

			switch ((ChartSizingModel)e.Value)
			{
				case ChartSizingModel.Unproportional:
					reprobild = s_fest;
					break;
				case ChartSizingModel.WidthProportional:
					reprobild = s_linear;
					break;
				case ChartSizingModel.AreaProportional:
					reprobild = s_quad;
					break;
			}

			// A value outside the three handled cases gets only the base painting.
			if (reprobild == null) return;

			RectangleF zielRechteck = ((RectangleF)e.Bounds).IsotropicFitEnlarge(new RectangleF(PointF.Empty, reprobild.Size));

			// The caller's interpolation mode is saved and restored, so the change does not leak
			// into later drawing on the same Graphics.
			var im = e.Graphics.InterpolationMode;
			e.Graphics.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			e.Graphics.DrawImage(reprobild, e.Bounds, zielRechteck, GraphicsUnit.Pixel);
			e.Graphics.InterpolationMode = im;
		}
	}
}
