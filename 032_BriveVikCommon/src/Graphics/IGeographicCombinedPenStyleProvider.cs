namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Ein Anbieter, der über <see cref="BriveVik.Common.Graphics.GeographicCombinedPenStyle"/> verfügt
    /// </summary>
	public interface IGeographicCombinedPenStyleProvider
	{
		/// <summary>
		/// Sagt ob der Anbieter angegebenen Pen Style unterstützt oder nicht
		/// </summary>
		bool IsStyleSupported(GeographicCombinedPenStyle gcps);
	}
}
