using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents {
	/// <summary>
	/// Icons of the components, drawn from their XAML definitions.
	/// </summary>
	public static class IconHelper {
		/// <summary>
		/// The icon of the XAML definition in the asked size on the given back colour; bitmaps are
		/// cached per key, size and colour (<see cref="XamlImageCache"/>). Null for a null definition.
		/// </summary>
		public static IImage GeticonFromXamlDef(string key, string xamlDef, Size size, Color backColor) {
			if (xamlDef == null)
				return null;
			return XamlImageCache.Instance.GetBitmap(key, xamlDef, size, backColor);
		}
	}
}
