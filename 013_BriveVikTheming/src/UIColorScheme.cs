/*
 * Declares the contract for a UI color theme. An IUIColorScheme exposes one element per UI area.
 * Each element supplies a foreground/background pair for the default, focused, disabled and
 * focused-disabled states, and a renderer picks the pair that matches the state of the control it
 * paints. Some areas add a border color, the button variant adds pressed and active pairs, and the
 * property grid has its own pairs per item kind. The Changed event lets consumers repaint when the
 * scheme's colors change.
 */
using System;
using System.Drawing;




namespace BriveVik.Theming {
	public interface IUIBorderColorSchemeElement: IUIColorSchemeElement {
		Color BorderColor { get; }
	}
	public interface IUIButtonColorSchemeElement: IUIBorderColorSchemeElement, IUIColorSchemeElement {
		IUIColorSchemeElementColors Pressed { get; }
		IUIColorSchemeElementColors Active { get; }
	}

	public interface IUIColorScheme {
		BriveVik.Theming.Winforms.ColorSchemeKind Kind { get; }
		/// <summary>
		/// A second scheme for dialogs, typed like its parent, so dialog code reads the same
		/// members from it.
		/// </summary>
		IUIColorScheme DialogColorScheme { get; }
		IUIColorSchemeElement Accent { get; }
		IUIColorSchemeElement AccentTitle { get; }
		IUIColorSchemeElement TitleBar { get; }
		IUIColorSchemeElement Form { get; }
		IUIColorSchemeElement Control { get; }
		IUIColorSchemeElement StatusBar { get; }
		IUIColorSchemeElement ToolBar { get; }
		IUIColorSchemeElement MenuBar { get; }
		IUIColorSchemeElement DropDownMenu { get; }
		IUIColorSchemeElement CaptionBar { get; }
		IUIColorSchemeElement Separator { get; }

		IUIBorderColorSchemeElement TreeView { get; }
		IUIBorderColorSchemeElement Grid { get; }
		IUIBorderColorSchemeElement GridHeader { get; }
		IUIColorSchemeElement TextBox { get; }
		IUIBorderColorSchemeElement Button { get; }
		IUIColorSchemeElement ComboBox { get; }
		IUIColorSchemeElement Progress { get; }
		IUIColorSchemeElement BarChart { get; }
		IUIColorSchemeElement Tabs { get; }
		IUIColorSchemePropertyGrid PropertyGrid { get; }
		IUIColorSchemeElement Splitter { get; }
		IUIColorSchemeElement Link { get; }
		/// <summary>
		/// Highlight and ToolbarHighlight are single color pairs with no per-state variants.
		/// </summary>
		IUIColorSchemeElementColors Highlight { get; }
		IUIColorSchemeElementColors ToolbarHighlight { get; }

		event EventHandler Changed;
	}

	public interface IUIColorSchemeElement {
		IUIColorSchemeElementColors Default { get; }
		IUIColorSchemeElementColors Focused { get; }
		IUIColorSchemeElementColors Disabled { get; }
		IUIColorSchemeElementColors FocusedDisabled { get; }

	}

	public interface IUIColorSchemeElementColors {
		Color Foreground { get; }
		Color Background { get; }
	}

	public interface IUIColorSchemePropertyGrid {
		IUIColorSchemeElementColors PropertyItem { get; }
		IUIColorSchemeElementColors CategoryItem { get; }
		IUIColorSchemeElementColors DisabledItem { get; }
		IUIColorSchemeElementColors Default { get; }
	}
}
