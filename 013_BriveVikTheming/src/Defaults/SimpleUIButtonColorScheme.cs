/*
 * Adds a pressed state for buttons: both constructors default the pressed background to the system
 * button highlight and the pressed foreground to the normal foreground, and Active reuses the
 * focused colours.
 */
using System.Drawing;

namespace BriveVik.Theming.Defaults
{
	public class SimpleUIButtonColorScheme : SimpleUIColorSchemeElement, IUIButtonColorSchemeElement
	{
		public SimpleUIButtonColorScheme(Color background, Color foreground) : base(background, foreground)
		{
			BackgroundPressed = SystemColors.ButtonHighlight;
			// Copies the value at construction, so later changes to Foreground do not carry over.
			ForegroundPressed = Foreground;
		}

		public SimpleUIButtonColorScheme(Color background, Color foreground, Color backgroundFocused, Color foregroundFocused) : base(background, foreground, backgroundFocused, foregroundFocused)
		{
			BackgroundPressed = SystemColors.ButtonHighlight;
			ForegroundPressed = Foreground;
		}

		public Color BackgroundPressed { get; set; }
		public Color ForegroundPressed { get; set; }

		public IUIColorSchemeElementColors Active => Focused;
		public IUIColorSchemeElementColors Pressed => new SimpleUIColorSchemeElementColors(BackgroundPressed, ForegroundPressed);
	}
}
