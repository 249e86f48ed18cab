using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.WindowlessComponents.Special.Special.Skalierung.Internal
{
	/// <summary>
	/// Paints the signature scale adaption weight as a bar filled by the weight's share; the
	/// values themselves are picked from the <see cref="SignatureScaleAdaptionWeightConverter"/>.
	/// </summary>
	public class SignatureScaleAdaptionWeightEditor : LTTypeEditor
	{
		public SignatureScaleAdaptionWeightEditor()
		{
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			base.PaintValue(e);

			// After the dropdown closes PaintValue may come without a value.
			if (!(e.Value is float weight))
				return;

			if (weight < 0f) weight = 0f;
			if (weight > 1f) weight = 1f;

			var r = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
			e.Graphics.FillRectangle(Brushes.White, r);
			int filled = (int)(r.Width * weight + 0.5f);
			if (filled > 0)
				e.Graphics.FillRectangle(Brushes.Green, new Rectangle(r.X, r.Y, filled, r.Height));
			e.Graphics.DrawRectangle(Pens.Black, r);
		}
	}
}
