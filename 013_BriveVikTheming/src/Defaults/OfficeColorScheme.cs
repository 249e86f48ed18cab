/*
 * Declares an abstract scheme that derives every element's colours from eight abstract base
 * colours and a kind, and four concrete schemes that only supply those values. Each element
 * property calls Element on every read, so callers get a new object each time and pick up any
 * change in the base colours. Hover and focus shades come from Mix blends of the base colours. The
 * Changed event fires only when a derived class calls RaiseChanged.
 */
using System;
using System.Drawing;
using BriveVik.Theming.Winforms;

namespace BriveVik.Theming.Defaults
{
	/// <summary>
	/// Common part of the Office-like schemes: every element is built from a few base colours
	/// (window background, control background, text, accent, title bar).
	/// </summary>
	public abstract class OfficeColorScheme : IUIColorScheme
	{
		protected abstract Color TitleBack { get; }
		protected abstract Color TitleFore { get; }
		protected abstract Color ControlBack { get; }
		protected abstract Color ControlFore { get; }
		protected abstract Color WindowBack { get; }
		protected abstract Color WindowFore { get; }
		protected abstract Color AccentColor { get; }
		protected abstract Color BorderLine { get; }

		public abstract ColorSchemeKind Kind { get; }

		/// <summary>Dialogs are drawn light in every Office scheme.</summary>
		public virtual IUIColorScheme DialogColorScheme => SystemColorScheme.Instance;

		/// <summary>
		/// Every element, including those exposed as IUIBorderColorSchemeElement, gets BorderLine
		/// as its border colour.
		/// </summary>
		private SimpleUIColorSchemeElement Element(Color back, Color fore, Color backFocused, Color foreFocused)
		{
			var e = new SimpleUIColorSchemeElement(back, fore, backFocused, foreFocused);
			e.BorderColor = BorderLine;
			return e;
		}

		/// <summary>
		/// 35 % accent over the control background. For OfficeWeissColorScheme: R = (43·35 +
		/// 255·65)/100 = 180, G = 196, B = 219, giving (180, 196, 219).
		/// </summary>
		private Color HighlightBack => Mix(AccentColor, ControlBack, 35);

		/// <summary>
		/// Per-channel weighted average with truncating integer division. percentA must lie in
		/// 0..100, or a channel can leave 0..255 and Color.FromArgb throws. The result is always
		/// opaque, because the alpha of both inputs is dropped.
		/// </summary>
		private static Color Mix(Color a, Color b, int percentA)
		{
			return Color.FromArgb(
				(a.R * percentA + b.R * (100 - percentA)) / 100,
				(a.G * percentA + b.G * (100 - percentA)) / 100,
				(a.B * percentA + b.B * (100 - percentA)) / 100);
		}

		/// <summary>
		/// The focused background lightens the accent with 20 % white.
		/// </summary>
		public IUIColorSchemeElement Accent => Element(AccentColor, Color.White, Mix(AccentColor, Color.White, 80), Color.White);
		public IUIColorSchemeElement AccentTitle => Element(ControlBack, AccentColor, ControlBack, AccentColor);
		/// <summary>
		/// At rest the title bar is 70 % title colour over the control background; focused, it is
		/// the pure title colour.
		/// </summary>
		public IUIColorSchemeElement TitleBar => Element(Mix(TitleBack, ControlBack, 70), TitleFore, TitleBack, TitleFore);
		/// <summary>
		/// Form and Splitter return Control, so they share its colours and are rebuilt on each
		/// read.
		/// </summary>
		public IUIColorSchemeElement Form => Control;
		public IUIColorSchemeElement Control => Element(ControlBack, ControlFore, HighlightBack, ControlFore);
		/// <summary>
		/// StatusBar and MenuBar are built the same way: title colours, lightened with 20 % white
		/// when focused.
		/// </summary>
		public IUIColorSchemeElement StatusBar => Element(TitleBack, TitleFore, Mix(TitleBack, Color.White, 80), TitleFore);
		public IUIColorSchemeElement ToolBar => Element(ControlBack, ControlFore, HighlightBack, ControlFore);
		public IUIColorSchemeElement MenuBar => Element(TitleBack, TitleFore, Mix(TitleBack, Color.White, 80), TitleFore);
		public IUIColorSchemeElement DropDownMenu => Element(WindowBack, WindowFore, HighlightBack, WindowFore);
		public IUIColorSchemeElement CaptionBar => Element(ControlBack, ControlFore, AccentColor, Color.White);
		/// <summary>
		/// The background stays transparent in both states, so only the line colour (BorderLine)
		/// shows.
		/// </summary>
		public IUIColorSchemeElement Separator => Element(Color.Transparent, BorderLine, Color.Transparent, BorderLine);
		public IUIBorderColorSchemeElement TreeView => Element(WindowBack, WindowFore, HighlightBack, WindowFore);
		public IUIBorderColorSchemeElement Grid => Element(WindowBack, WindowFore, HighlightBack, WindowFore);
		public IUIBorderColorSchemeElement GridHeader => Element(ControlBack, ControlFore, HighlightBack, ControlFore);
		/// <summary>
		/// Same colours in both states, so a focused text box does not change colour.
		/// </summary>
		public IUIColorSchemeElement TextBox => Element(WindowBack, WindowFore, WindowBack, WindowFore);
		public IUIBorderColorSchemeElement Button => Element(ControlBack, ControlFore, HighlightBack, ControlFore);
		public IUIColorSchemeElement ComboBox => Element(WindowBack, WindowFore, HighlightBack, WindowFore);
		/// <summary>
		/// Progress and BarChart draw the accent on the window background and keep it when focused.
		/// </summary>
		public IUIColorSchemeElement Progress => Element(WindowBack, AccentColor, WindowBack, AccentColor);
		public IUIColorSchemeElement BarChart => Element(WindowBack, AccentColor, WindowBack, AccentColor);
		/// <summary>
		/// The focused tab switches from control colours to window colours.
		/// </summary>
		public IUIColorSchemeElement Tabs => Element(ControlBack, ControlFore, WindowBack, WindowFore);
		public IUIColorSchemeElement Splitter => Control;
		public IUIColorSchemeElement Link => Element(ControlBack, AccentColor, ControlBack, AccentColor);

		public IUIColorSchemePropertyGrid PropertyGrid
		{
			get
			{
				// A new property grid object on every read; categories use control colours,
				// entries use window colours.
				var pg = new SimpleUIColorSchemePropertyGrid(WindowBack, WindowFore);
				pg.CategoryBackground = ControlBack;
				pg.CategoryForeground = ControlFore;
				pg.Background = WindowBack;
				return pg;
			}
		}

		public IUIColorSchemeElementColors Highlight => new SimpleUIColorSchemeElementColors(HighlightBack, ControlFore);
		/// <summary>
		/// The same colours as Highlight, built again on each read.
		/// </summary>
		public IUIColorSchemeElementColors ToolbarHighlight => Highlight;

		public event EventHandler Changed;

		/// <summary>
		/// Raises Changed for derived classes.
		/// </summary>
		protected void RaiseChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>Office "white": light surfaces, blue accent.</summary>
	public class OfficeWeissColorScheme : OfficeColorScheme
	{
		public override ColorSchemeKind Kind => ColorSchemeKind.Light;
		/// <summary>
		/// TitleBack equals ControlBack here, so the TitleBar blend stays plain white.
		/// </summary>
		protected override Color TitleBack => Color.White;
		protected override Color TitleFore => Color.FromArgb(38, 38, 38);
		protected override Color ControlBack => Color.White;
		protected override Color ControlFore => Color.FromArgb(38, 38, 38);
		protected override Color WindowBack => Color.White;
		protected override Color WindowFore => Color.Black;
		protected override Color AccentColor => Color.FromArgb(43, 87, 154);
		protected override Color BorderLine => Color.FromArgb(212, 212, 212);
	}

	/// <summary>Office "colourful": coloured title and menu bar, light surfaces.</summary>
	public class OfficeBuntColorScheme : OfficeColorScheme
	{
		public override ColorSchemeKind Kind => ColorSchemeKind.Light;
		protected override Color TitleBack => Color.FromArgb(43, 87, 154);
		protected override Color TitleFore => Color.White;
		protected override Color ControlBack => Color.FromArgb(243, 243, 243);
		protected override Color ControlFore => Color.FromArgb(38, 38, 38);
		protected override Color WindowBack => Color.White;
		protected override Color WindowFore => Color.Black;
		protected override Color AccentColor => Color.FromArgb(43, 87, 154);
		protected override Color BorderLine => Color.FromArgb(198, 198, 198);
	}

	/// <summary>Office "dark grey".</summary>
	public class OfficeDunkelColorScheme : OfficeColorScheme
	{
		/// <summary>Colour of title and menu bar; the application sets its brand colour.</summary>
		public static Color TitleBarColor { get; set; } = Color.FromArgb(68, 68, 68);

		public override ColorSchemeKind Kind => ColorSchemeKind.Dark;
		/// <summary>
		/// Reads the static TitleBarColor on every access, so setting it changes TitleBar,
		/// StatusBar and MenuBar for every instance on their next read. Setting it does not raise
		/// Changed.
		/// </summary>
		protected override Color TitleBack => TitleBarColor;
		protected override Color TitleFore => Color.White;
		protected override Color ControlBack => Color.FromArgb(102, 102, 102);
		protected override Color ControlFore => Color.FromArgb(240, 240, 240);
		protected override Color WindowBack => Color.FromArgb(212, 212, 212);
		protected override Color WindowFore => Color.Black;
		protected override Color AccentColor => Color.FromArgb(43, 87, 154);
		protected override Color BorderLine => Color.FromArgb(80, 80, 80);
	}

	/// <summary>Office "black".</summary>
	public class OfficeSchwarzColorScheme : OfficeColorScheme
	{
		/// <summary>Colour of title and menu bar; the application sets its brand colour.</summary>
		public static Color TitleBarColor { get; set; } = Color.FromArgb(37, 37, 37);

		public override ColorSchemeKind Kind => ColorSchemeKind.Dark;
		/// <summary>
		/// Reads the static TitleBarColor like the dark-grey scheme, but each class has its own
		/// property.
		/// </summary>
		protected override Color TitleBack => TitleBarColor;
		protected override Color TitleFore => Color.White;
		protected override Color ControlBack => Color.FromArgb(54, 54, 54);
		protected override Color ControlFore => Color.FromArgb(240, 240, 240);
		protected override Color WindowBack => Color.FromArgb(38, 38, 38);
		protected override Color WindowFore => Color.FromArgb(240, 240, 240);
		/// <summary>
		/// A lighter accent than the other schemes, which is what Accent, Link and the highlight
		/// blends are built from.
		/// </summary>
		protected override Color AccentColor => Color.FromArgb(90, 140, 210);
		protected override Color BorderLine => Color.FromArgb(70, 70, 70);
	}
}
