/*
 * Supplies the ToolStrip renderer's colors from the current global color scheme. Every getter
 * reads GlobalColorScheme.Current when called, so a scheme change shows on the next repaint
 * without rebuilding the table. Toolbar colors come from the ToolBar or CaptionBar element
 * depending on the owning renderer's mode. Menu, drop-down, status and separator colors come from
 * their own elements. Hover, pressed and checked shades are derived through Extremize, and each
 * gradient trio is given one color, so strips paint flat.
 */
using BriveVik.Drawing.Winforms;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Theming.Winforms {
	public class ThemedToolstripColorTable: ProfessionalColorTable {
		internal ThemedToolstripColorTable() {
			this.UseDropDownMenuImageAreaColor = true;
		}

		/// <summary>
		/// Back-reference set by ThemedToolstripRenderer's constructor; while it is null,
		/// ToolstripMode falls back to MainWindowToolstrip.
		/// </summary>
		internal ThemedToolstripRenderer Renderer { get; set; }
		public ToolstripModes ToolstripMode {
			get { return Renderer?.ToolstripMode ?? ToolstripModes.MainWindowToolstrip; }
		}

		/// <summary>
		/// Main-window strips, and any strip while the system scheme is current, take the ToolBar
		/// element; docking, dialog and no-focus strips otherwise take CaptionBar.
		/// </summary>
		public IUIColorSchemeElement GetToolStripColorScheme() {
			if(ToolstripMode == ToolstripModes.MainWindowToolstrip || GlobalColorScheme.Current is BriveVik.Theming.Defaults.SystemColorScheme) {
				return GlobalColorScheme.Current.ToolBar;
			} else {
				return GlobalColorScheme.Current.CaptionBar;
			}
		}

		/// <summary>
		/// Moves a color away from the middle: brightness above 0.5 goes through Dark(20) and 0.5
		/// or below through Light(20), so white turns darker and black lighter.
		/// </summary>
		Color Extremize(Color c) {
			Color cRes = c;
			if(c.GetBrightness() > 0.5) {
				cRes = c.Dark(20);
			} else {
				cRes = c.Light(20);
			}
			return cRes;
		}

		/// <summary>
		/// Forwards to the Color Mix extension, passing fPercent1 through unchanged.
		/// </summary>
		Color Mix(Color c1, Color c2, float fPercent1) {
			return c1.Mix(c2, fPercent1);
		}

		/// <summary>
		/// When set, selected button and menu borders use the highlight or menu foreground instead
		/// of derived shades; it defaults to false.
		/// </summary>
		public bool UseHighlighBorders { get; set; }
		public bool UseDropDownMenuImageAreaColor { get; set; }

		/// <summary>
		/// The border equals the strip background, so toolbars show no visible outline.
		/// </summary>
		public override Color ToolStripBorder {
			get {
				return GetToolStripColorScheme().Default.Background;
			}
		}
		Color ToolStripBackground {
			get {
				return GetToolStripColorScheme().Default.Background;
			}
		}

		/// <summary>
		/// Checked buttons blend the toolbar highlight with the strip background, passing 60 as
		/// fPercent1; pressed buttons push that blend further with Extremize.
		/// </summary>
		Color ButtonCheckedColor { get { return Mix(GlobalColorScheme.Current.ToolbarHighlight.Background, ToolStripBackground, 60); } }
		Color ButtonPressedColor { get { return Extremize(ButtonCheckedColor); } }

		#region CommandbarColorValues

		/// <summary>
		/// With UseHighlighBorders off, the hover border equals the hover fill, so no separate
		/// outline shows.
		/// </summary>
		public override Color ButtonSelectedBorder {
			get {
				if(UseHighlighBorders) {
					return GlobalColorScheme.Current.ToolbarHighlight.Background;
				} else
					return ButtonSelectedColor;
			}
		}

		Color ButtonSelectedColor {
			get {
				return Extremize(ToolStripBackground);
			}
		}

		public override Color ButtonSelectedHighlightBorder {
			get {
				return ButtonSelectedBorder;
			}
		}

		public Color StatusStripBackground {
			get {
				return GlobalColorScheme.Current.StatusBar.Default.Background;
			}
		}

		public override Color SeparatorDark {
			get {
				return GlobalColorScheme.Current.Separator.Default.Foreground;
			}
		}
		public override Color SeparatorLight {
			get {
				return GlobalColorScheme.Current.Separator.Default.Background;
			}
		}
		/// <summary>
		/// Menu bar hover fill and border derive from the menu bar background unless highlight
		/// borders are on, in which case the border uses the menu foreground.
		/// </summary>
		public override Color MenuBorder => UseHighlighBorders ? GlobalColorScheme.Current.MenuBar.Default.Foreground : Extremize(MenuStripBackground);
		public override Color MenuItemBorder => UseHighlighBorders ? GlobalColorScheme.Current.MenuBar.Default.Foreground : MenuItemMainSelectedColor;
		public Color MenuStripBackground => GlobalColorScheme.Current.MenuBar.Default.Background;
		public Color MenuItemMainSelectedColor => Extremize(MenuStripBackground);
		public override Color ToolStripDropDownBackground => GlobalColorScheme.Current.DropDownMenu.Default.Background;
		Color MenuItemPressedColor => Extremize(ToolStripDropDownBackground);
		public override Color MenuItemSelected => Extremize(ToolStripDropDownBackground);
		/// <summary>
		/// The image margin uses the focused drop-down background when
		/// UseDropDownMenuImageAreaColor is set (true from the constructor), otherwise the plain
		/// drop-down background; the revealed margin reuses this color.
		/// </summary>
		Color ImageMarginColor => this.UseDropDownMenuImageAreaColor ? GlobalColorScheme.Current.DropDownMenu.Focused.Background : (ToolStripDropDownBackground);

		#endregion
		#region Color overrides

		/// <summary>
		/// The Light(0.25f) and Dark(0.25f) extension calls give the highlight and highlight-border
		/// shades around the checked and pressed base colors.
		/// </summary>
		public override Color ButtonCheckedHighlight => ButtonCheckedColor.Light(0.25f);
		public override Color ButtonCheckedHighlightBorder { get { return ButtonCheckedColor.Dark(0.25f); } }

		public override Color ButtonPressedBorder {
			get {
				return Extremize(GlobalColorScheme.Current.ToolBar.Default.Foreground);
			}
		}
		public override Color ButtonPressedHighlight => ButtonPressedColor.Light(0.25f);
		public override Color ButtonPressedHighlightBorder => ButtonPressedColor.Dark(0.25f);
		public override Color ButtonSelectedHighlight => Extremize(ButtonSelectedColor);
		public override Color CheckBackground => GlobalColorScheme.Current.TextBox.Default.Background;
		public override Color CheckPressedBackground => base.CheckPressedBackground;
		public override Color CheckSelectedBackground => base.CheckSelectedBackground;
		Color ImageMarginRevealedColor => ImageMarginColor;
		/// <summary>
		/// Calls the Color Extremize extension rather than the private method of the same name.
		/// </summary>
		Color OverflowButtonColor => GetToolStripColorScheme().Default.Background.Extremize();
		/// <summary>
		/// Reads base.RaftingContainerGradientBegin, not the override, which itself returns this
		/// property and would otherwise recurse.
		/// </summary>
		Color RaftingContainerColor => base.RaftingContainerGradientBegin;
		public Color ColorToolStripPanel => GlobalColorScheme.Current.MenuBar.Default.Background;
		/// <summary>
		/// From here on each Begin, Middle and End trio returns one color, so every gradient paints
		/// as a solid fill.
		/// </summary>
		public override Color ToolStripContentPanelGradientBegin => ToolStripBackground;
		public override Color ToolStripContentPanelGradientEnd => ToolStripBackground;
		public override Color ToolStripGradientBegin => ToolStripBackground;
		public override Color ToolStripGradientMiddle => ToolStripBackground;
		public override Color ToolStripGradientEnd => ToolStripBackground;
		public override Color StatusStripGradientBegin => StatusStripBackground;
		public override Color StatusStripGradientEnd => StatusStripBackground;
		public override Color MenuStripGradientBegin => MenuStripBackground;
		public override Color MenuStripGradientEnd => MenuStripBackground;
		public override Color ButtonCheckedGradientBegin => ButtonCheckedColor;
		public override Color ButtonCheckedGradientEnd => ButtonCheckedColor;
		public override Color ButtonCheckedGradientMiddle => ButtonCheckedColor;
		public override Color ButtonPressedGradientBegin => ButtonPressedColor;
		public override Color ButtonPressedGradientEnd => ButtonPressedColor;
		public override Color ButtonPressedGradientMiddle => ButtonPressedColor;
		public override Color ButtonSelectedGradientBegin => ButtonSelectedColor;
		public override Color ButtonSelectedGradientEnd => ButtonSelectedColor;
		public override Color ButtonSelectedGradientMiddle => ButtonSelectedColor;
		public override Color ImageMarginGradientBegin => ImageMarginColor;
		public override Color ImageMarginGradientEnd => ImageMarginColor;
		public override Color ImageMarginGradientMiddle => ImageMarginColor;
		public override Color ImageMarginRevealedGradientBegin => ImageMarginRevealedColor;
		public override Color ImageMarginRevealedGradientEnd => ImageMarginRevealedColor;
		public override Color ImageMarginRevealedGradientMiddle => ImageMarginRevealedColor;
		public override Color MenuItemSelectedGradientBegin => MenuItemMainSelectedColor;
		public override Color MenuItemSelectedGradientEnd => MenuItemMainSelectedColor;
		public override Color MenuItemPressedGradientBegin => MenuItemPressedColor;
		public override Color MenuItemPressedGradientEnd => MenuItemPressedColor;
		public override Color MenuItemPressedGradientMiddle => MenuItemPressedColor;
		public override Color OverflowButtonGradientBegin => OverflowButtonColor;
		public override Color OverflowButtonGradientEnd => OverflowButtonColor;
		public override Color OverflowButtonGradientMiddle => OverflowButtonColor;
		public override Color RaftingContainerGradientBegin => RaftingContainerColor;
		public override Color RaftingContainerGradientEnd => RaftingContainerColor;
		public override Color ToolStripPanelGradientBegin => ColorToolStripPanel;
		public override Color ToolStripPanelGradientEnd => ColorToolStripPanel;
		#endregion

	}
}
