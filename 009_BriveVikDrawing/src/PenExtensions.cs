using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Enthält Erweiterungsmethoden für die Klasse Pen.
	/// </summary>
	public static class PenExtensions
	{
		/// <summary>
		/// Erstellt eine an die von der angegebenen Transformation geänderten Pen-Instanz.
		/// </summary>
		/// <param name="pen">Pen-Instanz deren Width Eigenschaft geändert werden soll.</param>
		/// <param name="matrix">Matrix die die Größenänderungen enthält.</param>
		/// <returns>Pen-Instanz deren Eigenschaft Width geändert wurde.</returns>
		public static Pen Scale(this Pen pen, Matrix matrix)
		{
			Single scaleX = MatrixExtensions.GetScaleX(matrix);
			Single scaleY = MatrixExtensions.GetScaleY(matrix);

			// The pen is cloned first, so the caller's pen keeps its width. The returned clone
			// belongs to the caller.
			pen = (Pen)pen.Clone();

			// Only the horizontal scale factor is applied to Width. For example, width 2 with a
			// horizontal scale of 1.5 gives 3, whatever the vertical scale is.
			pen.Width *= MatrixExtensions.GetScaleX(matrix);
			return pen;
		}
	}
}
