/*
 * Picks the tree icon for an aggregation structure or for the root. The image comes from XAML
 * resources through the shared image cache, at the requested size and background colour, keyed by
 * the resource name. StructureType1 gets the Standortebene image at every size. Other types and
 * the root switch to a 6x6 variant when the requested width is below the DPI-adjusted value of 8.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Maps.Aggregation.Physical;
using System.Windows.Forms;


namespace BriveVik.Easymap.Aggregation.Components.Helper
{
	internal static class IconHelper
	{
		
		/// <summary>
		/// Liefert das Symbol für eine Struktur des angegebenen Typs.
		/// </summary>
		public static IImage GetIcon(IconProviderArgs args, AggregationStructure.AggregationStructureTypes structureType)
		{
			if (structureType == AggregationStructure.AggregationStructureTypes.StructureType1)
				return XamlImageCache.Instance.GetBitmap(nameof(Resources.Standortebene), Resources.Standortebene, args.Size, args.BackColor);

			const int dpi6 = 8;
			// GetDpiAware is called on a null Control, so it works without a control instance; the
			// width is compared with its result for 8.
			var is6x6 = args.Size.Width < ((Control)null).GetDpiAware(dpi6);
			if (is6x6)
				return XamlImageCache.Instance.GetBitmap(nameof(Resources.Distriktebene_6x6Xaml), Resources.Distriktebene_6x6Xaml, args.Size, args.BackColor);

			return XamlImageCache.Instance.GetBitmap(nameof(Resources.DistriktebeneXaml), Resources.DistriktebeneXaml, args.Size, args.BackColor);
		}

		public static IImage GetRootIcon(IconProviderArgs args)
		{
			const int dpi6 = 8;
			var is6x6 = args.Size.Width < ((Control)null).GetDpiAware(dpi6);
			if (is6x6)
				return XamlImageCache.Instance.GetBitmap(nameof(Resources.Bausteinebene_6x6Xaml), Resources.Bausteinebene_6x6Xaml, args.Size, args.BackColor);

			return XamlImageCache.Instance.GetBitmap(nameof(Resources.BausteinebeneXaml), Resources.BausteinebeneXaml, args.Size, args.BackColor);
		}
	}
}
