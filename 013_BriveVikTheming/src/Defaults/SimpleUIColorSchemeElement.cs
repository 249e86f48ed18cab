/*
 * Holds mutable background and foreground colours for an element's normal and focused states plus
 * a border colour. Each state property builds a new colour pair from the current values on every
 * read, so setter changes show up on the next read. Disabled colours come from ColorHelper, each
 * side derived from itself mixed toward the opposite side.
 */
using System.Drawing;

namespace BriveVik.Theming.Defaults
{
	public class SimpleUIColorSchemeElement : IUIBorderColorSchemeElement
	{
		public SimpleUIColorSchemeElement(Color background, Color foreground)
		{
			Background = background;
			Foreground = foreground;
			BackgroundFocused = background;
			ForegroundFocused = foreground;
			BorderColor = Foreground;
		}

		public SimpleUIColorSchemeElement(Color background, Color foreground, Color backgroundFocused, Color foregroundFocused)
		{
			Background = background;
			Foreground = foreground;
			BackgroundFocused = backgroundFocused;
			ForegroundFocused = foregroundFocused;
			BorderColor = Foreground;
		}

		public Color Background { get; set; }
		public Color Foreground { get; set; }
		public Color BackgroundFocused { get; set; }
		public Color ForegroundFocused { get; set; }
		public Color BorderColor { get; set; }

		public IUIColorSchemeElementColors Default => new SimpleUIColorSchemeElementColors(Background, Foreground);
		public IUIColorSchemeElementColors Disabled => new SimpleUIColorSchemeElementColors(ColorHelper.GetDisabledColor(Foreground, Background), ColorHelper.GetDisabledColor(Background, Foreground));
		public IUIColorSchemeElementColors Focused => new SimpleUIColorSchemeElementColors(BackgroundFocused, ForegroundFocused);
		/// <summary>
		/// The focused-disabled background is always light grey, whatever the focused background
		/// is.
		/// </summary>
		public IUIColorSchemeElementColors FocusedDisabled => new SimpleUIColorSchemeElementColors(Color.LightGray, ColorHelper.GetDisabledColor(ForegroundFocused, BackgroundFocused));
	}
}
