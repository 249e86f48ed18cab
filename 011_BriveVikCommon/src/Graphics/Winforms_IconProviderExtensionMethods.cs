using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Turns Windows icons into images for <see cref="IIconProvider.GetIcon"/>: the icon image
	/// nearest to the requested size, scaled to it.
	/// </summary>
	public static class Winforms_IconProviderExtensionMethods
	{
		public static IImage ToBitmap(this System.Drawing.Icon icon, IconProviderArgs args)
		{
			if (icon == null)
				return null;
			return icon.ToBitmap(args.Size.ToGDI()).FromGDI();
		}

		public static IImage ToBitmap(this IIcon icon, IconProviderArgs args)
		{
			if (icon == null)
				return null;
			var gdiIcon = icon.ToGDI();
			if (gdiIcon != null)
				return gdiIcon.ToBitmap(args);
			// Icons without a native handle are copied and scaled through the drawing factory.
			using (var bitmap = icon.ToBitmap())
			{
				return args.DrawingFactory.CreateBitmap(bitmap, args.Size);
			}
		}
	}
}
