using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors
{
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	/// <summary>
	/// Basiert auf einem UITypeEditor, der für eine begrenzte Anzahl von Werten ein Xamlbild darstellt
	/// </summary>
	public class GenericXamlImageEnumEditor : LTTypeEditor
	{
		/// <summary>
		/// TreatNullValueAsDifferingMultiselection
		/// </summary>
		[DefaultValue(true)]
		public bool TreatNullValueAsDifferingMultiselection { get; set; } = true;

		// umfasst die Beschreibungen, wie das Bild repräsentiert werden soll
		/// <summary>
		/// The xaml descriptions
		/// </summary>
		protected string[] m_XamlDescriptions;
		/// <summary>
		/// The values
		/// </summary>
		protected object[] m_Values;

		/// <summary>
		/// UiTypeEditor für den angegebenen Typ und default-Symbolgröße
		/// </summary>
		/// <param name="sValues"></param>
		/// <param name="sXamlDescriptions" />
		public GenericXamlImageEnumEditor(object[] sValues, string[] sXamlDescriptions)
		{
			// Both arrays are paired by index, so their lengths must match; a null array throws
			// here.
			if (sValues.Length != sXamlDescriptions.Length)
			{
				throw new ArgumentException("sValues.Length != sXamlDescriptions.Length");
			}
			m_XamlDescriptions = sXamlDescriptions;
			m_Values = sValues;
		}

		/// <summary>
		/// Gibt den EditStyle zurück.
		/// </summary>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.None;
		}

		/// <summary>
		/// gibt die zum Wert zugehörige Xaml-Beschreibung des Symbols zurück
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private string GetXamlDescription(PaintValueEventArgs e)
		{
			for (int i = 0; i < m_Values.Length; i++)
			{
				// object.Equals compares by value, so boxed enum values match; the first match
				// wins.
				if (object.Equals(e.Value, m_Values[i]))
				{
					return m_XamlDescriptions[i];
				}
			}
			return null;
		}
		/// <summary>
		/// gibt eine quadratische Rechtsumschlossene FLäche für das Image zurück
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private Rectangle GetPaintBounds(PaintValueEventArgs e)
		{
			Rectangle bb = e.Bounds;
			int min = Math.Min(e.Bounds.Width, e.Bounds.Height);
			Point ptCenter = bb.GetCenter();
			// The largest square centred in the bounds, e.g. bounds 32x16 give a 16x16 square
			// centred horizontally.
			Rectangle result = new Rectangle(ptCenter.X - (min / 2), ptCenter.Y - (min / 2), min, min);
			return result;
		}
		/// <summary>
		/// Das Zeichnen des Wertes wird unterstützt, wenn Werte vorhanden sind
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return ((m_Values?.Length ?? 0) > 0);
		}

		/// <summary>
		/// Zeichnet das zum Wert gehörige Xamlbild
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			base.PaintValue(e);

			Rectangle bb = GetPaintBounds(e);

			// A null value draws a question mark, which stands for differing values in a
			// multi-selection.
			if (e.Value == null)
			{
				e.Graphics.FillCenteredQuestionMark(Brushes.Black, bb);
				return;
			}


			string xamlDescription = GetXamlDescription(e);
			// Values with no matching description draw nothing beyond the base painting.
			if (string.IsNullOrEmpty(xamlDescription))
			{
				return;
			}
			BriveVik.Drawing.Drawing2D.SmoothingMode oldSM = e.Graphics.SmoothingMode;
			e.Graphics.SmoothingMode = BriveVik.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			try
			{
				IBitmap bmp = XamlImageCache.Instance.GetBitmap(xamlDescription, bb.Size);
				if (bmp == null)
				{
					return;
				}
				e.Graphics.DrawImage(bmp, bb);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}
			finally
			{
				// The smoothing mode is restored even when drawing fails, since the Graphics
				// belongs to the caller.
				e.Graphics.SmoothingMode = oldSM;
			}
		}

	}
}
