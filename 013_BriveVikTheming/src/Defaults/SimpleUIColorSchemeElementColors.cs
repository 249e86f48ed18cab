/*
 * Background and foreground colour pair, settable only through the constructor, that the scheme
 * classes create for each state they report.
 */
using System.Drawing;

namespace BriveVik.Theming.Defaults
{
	public class SimpleUIColorSchemeElementColors : IUIColorSchemeElementColors
	{
		public SimpleUIColorSchemeElementColors(Color background, Color foreground)
		{
			Background = background;
			Foreground = foreground;
		}

		public Color Background { get; private set; }
		public Color Foreground { get; private set; }
	}
}
