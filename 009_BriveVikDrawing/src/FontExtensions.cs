using System;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Contains extension methods for <see cref="Font"/>s.
	/// </summary>
	public static class FontExtensions
	{
		/// <summary>
		/// Gets the metrics for the given font.
		/// </summary>
		/// <param name="f">The font for which the metrics have to be retrieved.</param>
		/// <param name="drawingFactory">A Drawing- or Graphicsfactory that implements <see cref="IDrawingFactory"/>.</param>
		/// <returns>Font metrics.</returns>
		public static IFontMetrics GetMetrics(this Font f, IDrawingFactory drawingFactory)
		{
			// Both arguments are checked before the factory is touched, so a null font or factory
			// fails here rather than inside an implementation of IDrawingFactory.
			if (f == null)
			{
				throw new ArgumentNullException("f");
			}

			if (drawingFactory == null)
			{
				throw new ArgumentNullException("drawingFactory");
			}

			// The factory alone decides how metrics are measured.
			return drawingFactory.GetFontMetrics(f);
		}
	}
}
