/*
 * Exposes the point style that is used as a background symbol.
 */
namespace BriveVik.Maps.Layout.Styles
{
	public interface IHasBackgroundSymbol
	{
		IPunctiformStyle BackgroundSymbol { get; }
	}
}
