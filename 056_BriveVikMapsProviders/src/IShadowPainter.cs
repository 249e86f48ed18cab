using BriveVik.Drawing;


namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Source of the pen used to draw shadows.
	/// </summary>
	public interface IShadowPainter
	{
        /// <summary>
        /// Die verwendeten Schattenstift.
        /// <remarks>
        /// Bitte kopieren Sie den Schattenstift, bevor Sie ihn benutzen. Davon bin ich ausgegangen.
        /// </remarks>
        /// </summary>
        Pen GetUsedShadowPen();
	}
}
