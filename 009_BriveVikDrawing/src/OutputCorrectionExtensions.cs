using BriveVik.Drawing.OutputCorrection;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Enthält Erweiterungsmethoden für die Typen IDrawingFactory.
	/// </summary>
	public static class OutputCorrectionExtensions
	{
		#region IDrawingFactory
		/// <summary>
		/// Korrigiert die angegebene Pen-Instanz für die Anzeige, falls sie nicht darstellbar ist.
		/// </summary>
		/// <param name="drawingFactory">IDrawingFactory-Instanz die die Features bereitstellt.</param>
		/// <param name="p">Stift, der dazu verwendet wird, den Rand von Zeichnungen zu zeichnen.</param>
		public static void EnsureDisplayableInplace(this IDrawingFactory drawingFactory, Pen p)
		{
			// Factories that do not implement IOutputCorrectionProvider leave the pen unchanged. A
			// provider returning no correction does the same.
			IOutputCorrectionProvider pcp = drawingFactory as IOutputCorrectionProvider;

			IOutputCorrection opc = pcp?.GetOutputCorrection();

			if (opc != null)
			{
				// The pen is changed in place, and only when the correction reports it as not
				// displayable. Displayable pens are never touched.
				if (!opc.IsDisplayable(p))
				{
					opc.MakeDisplayable(p);
				}
			}
		}
		#endregion
	}
}
