/*
 * Supplies a light colour scheme built from the Windows system colours. Most properties create a
 * new element on every read, so they reflect the system colours at that moment and edits to a
 * returned object are not kept. Several entries reuse others: Form and Splitter return Control,
 * DropDownMenu returns MenuBar, Grid and GridHeader return TreeView, and ToolbarHighlight returns
 * Highlight.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using BriveVik.Theming.Winforms;

namespace BriveVik.Theming.Defaults
{
	public class SystemColorScheme : IUIColorScheme
	{
		public ColorSchemeKind Kind => ColorSchemeKind.Light;
		/// <summary>
		/// Dialogs use this same scheme rather than a separate one.
		/// </summary>
		public IUIColorScheme DialogColorScheme => this;

		public IUIColorSchemeElement ComboBox => new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.WindowFrame);
		public IUIColorSchemeElement Accent => new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.WindowFrame, SystemColors.Window, SystemColors.ActiveBorder);
		/// <summary>
		/// The foreground is a fixed RGB colour rather than a system colour, so it does not follow
		/// the Windows colour settings.
		/// </summary>
		public IUIColorSchemeElement AccentTitle => new SimpleUIColorSchemeElement(SystemColors.Control, Color.FromArgb(0, 101, 152));

		public IUIColorSchemeElement TitleBar
		{
			get
			{
				var lForeColor = SystemColors.InactiveCaptionText;
				// Compares by ARGB because Color equality also compares names, and system colours
				// are named; when inactive and active caption text match, the inactive text is
				// mixed with the inactive caption background so the two title bar states differ.
				if (lForeColor.ToArgb() == SystemColors.ActiveCaptionText.ToArgb())
				{
					lForeColor = Drawing.Winforms.ColorExtensionMethods.Mix(lForeColor, SystemColors.InactiveCaption, 50);
				}
				return new SimpleUIColorSchemeElement(SystemColors.InactiveCaption, lForeColor, SystemColors.ActiveCaption, SystemColors.ActiveCaptionText);
			}
		}

		public IUIColorSchemeElement Form => Control;
		public IUIColorSchemeElement Control => new SimpleUIColorSchemeElement(SystemColors.Control, SystemColors.ControlText, SystemColors.Highlight, SystemColors.HighlightText);
		public IUIColorSchemeElement Separator => new SimpleUIColorSchemeElement(Color.Transparent, SystemColors.ControlDark);
		public IUIColorSchemeElement StatusBar => new SimpleUIColorSchemeElement(SystemColors.Control, SystemColors.ControlText, SystemColors.MenuBar, SystemColors.HighlightText);
		public IUIColorSchemeElement CaptionBar => new SimpleUIColorSchemeElement(SystemColors.InactiveCaption, SystemColors.InactiveCaptionText, SystemColors.ActiveCaption, SystemColors.ActiveCaptionText);
		public IUIColorSchemeElement TextBox => new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.WindowText);

		public IUIBorderColorSchemeElement Button
		{
			get
			{
				var lElement = new SimpleUIColorSchemeElement(SystemColors.ButtonFace, SystemColors.ControlText, SystemColors.ButtonHighlight, SystemColors.ControlText);
				// Uses the visual-style text control border only when the user has visual styles
				// on and the OS supports them; otherwise the classic button shadow colour.
				if (VisualStyleInformation.IsEnabledByUser && VisualStyleInformation.IsSupportedByOS)
				{
					lElement.BorderColor = VisualStyleInformation.TextControlBorder;
				}
				else
				{
					lElement.BorderColor = SystemColors.ButtonShadow;
				}
				return lElement;
			}
		}

		public IUIColorSchemeElement ToolBar => new SimpleUIColorSchemeElement(SystemColors.Control, SystemColors.ControlText, SystemColors.MenuBar, SystemColors.HighlightText);

		public IUIBorderColorSchemeElement TreeView
		{
			get
			{
				var lElement = new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.WindowText, SystemColors.Highlight, SystemColors.HighlightText);
				// Grid and GridHeader return this element, so they also get the transparent
				// border.
				lElement.BorderColor = Color.Transparent;
				return lElement;
			}
		}

		public IUIBorderColorSchemeElement Grid => TreeView;
		public IUIBorderColorSchemeElement GridHeader => TreeView;
		public IUIColorSchemeElement Tabs => new SimpleUIColorSchemeElement(SystemColors.Control, SystemColors.ControlText, SystemColors.Window, SystemColors.WindowText);
		public IUIColorSchemeElement MenuBar => new SimpleUIColorSchemeElement(SystemColors.MenuBar, SystemColors.MenuText, SystemColors.MenuBar, SystemColors.HighlightText);
		public IUIColorSchemeElement DropDownMenu => MenuBar;
		public IUIColorSchemeElement Progress => new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.Highlight);
		public IUIColorSchemeElement BarChart => new SimpleUIColorSchemeElement(SystemColors.Window, SystemColors.Highlight);

		public IUIColorSchemePropertyGrid PropertyGrid
		{
			get
			{
				// Starts with window colours everywhere, then gives categories the control
				// background instead.
				var lPropertyGrid = new SimpleUIColorSchemePropertyGrid(SystemColors.Window, SystemColors.WindowText);
				lPropertyGrid.CategoryBackground = SystemColors.Control;
				lPropertyGrid.Background = SystemColors.Window;
				return lPropertyGrid;
			}
		}

		public IUIColorSchemeElement Splitter => Control;

		public IUIColorSchemeElementColors Highlight => new SimpleUIColorSchemeElementColors(SystemColors.Highlight, SystemColors.HighlightText);
		public IUIColorSchemeElementColors ToolbarHighlight => Highlight;
		/// <summary>
		/// Link text uses the same fixed RGB colour in both the normal and focused states.
		/// </summary>
		public IUIColorSchemeElement Link => new SimpleUIColorSchemeElement(SystemColors.Control, Color.FromArgb(103, 107, 188), SystemColors.Control, Color.FromArgb(103, 107, 188));

		public event EventHandler Changed;
		private void RaiseChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shared instance created once when the type is initialised; the class still has a public
		/// default constructor.
		/// </summary>
		public static SystemColorScheme Instance { get; } = new SystemColorScheme();
	}
}
