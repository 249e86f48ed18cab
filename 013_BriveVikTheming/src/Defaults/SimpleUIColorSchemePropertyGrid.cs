/*
 * Colours for a property grid: the constructor seeds the grid, category and item backgrounds and
 * foregrounds from one pair, and callers then overwrite single properties. Each state property
 * builds a new pair from the current values on read; the disabled item keeps the item background
 * and takes its foreground from ColorHelper, mixing the item foreground toward the item
 * background.
 */
using System.Drawing;

namespace BriveVik.Theming.Defaults
{
	public class SimpleUIColorSchemePropertyGrid : IUIColorSchemePropertyGrid
	{
		public SimpleUIColorSchemePropertyGrid(Color background, Color foreground)
		{
			Background = background;
			CategoryBackground = background;
			ItemBackground = background;
			Foreground = foreground;
			CategoryForeground = foreground;
			ItemForeground = foreground;
		}

		public Color ItemBackground { get; set; }
		public Color ItemForeground { get; set; }
		public Color CategoryBackground { get; set; }
		public Color CategoryForeground { get; set; }
		public Color Background { get; set; }
		public Color Foreground { get; set; }

		public IUIColorSchemeElementColors CategoryItem => new SimpleUIColorSchemeElementColors(CategoryBackground, CategoryForeground);
		public IUIColorSchemeElementColors Default => new SimpleUIColorSchemeElementColors(Background, Foreground);
		public IUIColorSchemeElementColors DisabledItem => new SimpleUIColorSchemeElementColors(ItemBackground, ColorHelper.GetDisabledColor(ItemForeground, ItemBackground));
		public IUIColorSchemeElementColors PropertyItem => new SimpleUIColorSchemeElementColors(ItemBackground, ItemForeground);
	}
}
