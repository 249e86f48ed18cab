/*
 * Paints WinForms tool strips, menus and status bars in the current global color scheme on top of
 * ToolStripProfessionalRenderer. Its colors come from a ThemedToolstripColorTable that holds a
 * back-reference to the renderer. Instance hands out one shared renderer per mode, and the mode
 * decides which toolbar element the table uses and whether dialog-button painting applies. Text
 * and arrow colors come from the scheme element matched to the item's parent strip. Dialog buttons
 * can get a fill and a border around the base rendering, controlled by the static
 * DialogButtonStyle.
 */
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms.Controls;
using BriveVik.Theming.Winforms.Glyphs;
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Theming.Defaults;
using TextFormatFlags = System.Windows.Forms.TextFormatFlags;

namespace BriveVik.Theming.Winforms {
	public class ThemedToolstripRenderer : ToolStripProfessionalRenderer {

		/// <summary>
		/// The table is created for the base constructor and only then handed this renderer; until
		/// that point its mode reads as MainWindowToolstrip.
		/// </summary>
		public ThemedToolstripRenderer() : base(new ThemedToolstripColorTable()) {
			RoundedEdges = false;
			((ThemedToolstripColorTable)(object)base.ColorTable).Renderer = this;
		}

		public ToolstripModes ToolstripMode {
			get { return _ToolstripMode; }
			set { _ToolstripMode = value; }
		}

		#region Singleton App
		static ThemedToolstripRenderer s_instanceMain = null;
		static ThemedToolstripRenderer s_instanceSub = null;
		static ThemedToolstripRenderer s_instanceDialogButtons = null;
		static ThemedToolstripRenderer s_instanceNoFocus = null;
		ToolstripModes _ToolstripMode;

		/// <summary>
		/// Each renderer is created on first request and reused. The main instance keeps the
		/// default mode 0, MainWindowToolstrip. DockingWindowToolstrip, every alias equal to it,
		/// and values outside the enum all fall to the last branch.
		/// </summary>
		public static ThemedToolstripRenderer Instance(ToolstripModes m) {
			if(m == ToolstripModes.MainWindowToolstrip) {
				if(s_instanceMain == null)
					s_instanceMain = new ThemedToolstripRenderer();
				return s_instanceMain;
			} else if(m == ToolstripModes.DialogButtons) {
				if(s_instanceDialogButtons == null) {
					s_instanceDialogButtons = new ThemedToolstripRenderer();
					s_instanceDialogButtons.ToolstripMode = ToolstripModes.DialogButtons;
				}
				return s_instanceDialogButtons;
			} else if(m == ToolstripModes.NoFocus) {
				if(s_instanceNoFocus == null) {
					s_instanceNoFocus = new ThemedToolstripRenderer();
					s_instanceNoFocus.ToolstripMode = ToolstripModes.NoFocus;
				}
				return s_instanceNoFocus;
			} else {
				if(s_instanceSub == null) {
					s_instanceSub = new ThemedToolstripRenderer();
					s_instanceSub.ToolstripMode = ToolstripModes.DockingWindowToolstrip;
				}
				return s_instanceSub;
			}
		}
		#endregion

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
			base.OnRenderToolStripBorder(e);
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
			ToolStripDropDownMenu m = e.ToolStrip as System.Windows.Forms.ToolStripDropDownMenu;
			base.OnRenderToolStripBackground(e);
		}

		/// <summary>
		/// Fills the panel with the toolbar background and sets Handled, so the panel treats its
		/// background as painted.
		/// </summary>
		protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e) {
			using(SolidBrush b2 = new SolidBrush(base.ColorTable.ToolStripContentPanelGradientBegin)) {
				e.Graphics.FillRectangle(b2, e.ToolStripPanel.ClientRectangle);
			}
			e.Handled = true;
		}

		/// <summary>
		/// An item whose type is marked ThemeAsMenuHeader gets CaptionBar. Otherwise the parent
		/// strip's type is checked in order, and any other parent, including a plain ToolStrip,
		/// gets ToolBar.
		/// </summary>
		static IUIColorSchemeElement GetElementForItem(ToolStripItem itm) {

			if(ThemeAsMenuHeaderAttribute.IsDefined(itm?.GetType()))
				return GlobalColorScheme.Current.CaptionBar;

			System.Windows.Forms.ToolStrip p = itm.GetCurrentParent();


			if(p is StatusStrip)
				return GlobalColorScheme.Current.StatusBar;

			// A drop-down is drawn on the drop-down menu's background (ColorTable.ToolStripDropDownBackground).
			if(p is ToolStripDropDown)
				return GlobalColorScheme.Current.DropDownMenu;

			if(p is MenuStrip)
				return GlobalColorScheme.Current.MenuBar;

			if(p is ToolStripDropDownMenu)
				return GlobalColorScheme.Current.DropDownMenu;

			return GlobalColorScheme.Current.ToolBar;
		}

		/// <summary>
		/// Text color follows the item's state; for example, a disabled but selected item on a
		/// status strip gets StatusBar.FocusedDisabled.Foreground, which the base then draws with.
		/// </summary>
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
			var element = GetElementForItem(e.Item);
			if(e.Item.Enabled) {
				if(e.Item.Selected)
					e.TextColor = element.Focused.Foreground;
				else
					e.TextColor = element.Default.Foreground;
			} else {
				if(e.Item.Selected)
					e.TextColor = element.FocusedDisabled.Foreground;
				else
					e.TextColor = element.Disabled.Foreground;
			}
			base.OnRenderItemText(e);
		}

		[Flags]
		public enum DialogButtonStyles {
			Default = 0,
			ShowBorder = 1,
			ColorizeBackground = 2
		}
		/// <summary>
		/// Static, so one style applies to every DialogButtons renderer; the flags combine, so
		/// ShowBorder | ColorizeBackground (3) both fills and outlines.
		/// </summary>
		public static DialogButtonStyles DialogButtonStyle { get; set; } = DialogButtonStyles.ColorizeBackground;

		/// <summary>
		/// Fills the whole item with the property grid's item background, only for DialogButtons
		/// renderers with ColorizeBackground set.
		/// </summary>
		void RenderDefaultStateItemBackground(ToolStripItemRenderEventArgs e) {
			if(ToolstripMode == ToolstripModes.DialogButtons && (DialogButtonStyle & DialogButtonStyles.ColorizeBackground) == DialogButtonStyles.ColorizeBackground) {
				Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
				using(SolidBrush b = new SolidBrush(GlobalColorScheme.Current.PropertyGrid.PropertyItem.Background)) {
					e.Graphics.FillRectangle(b, r);
				}
			}
		}

		void RenderDefaultStateItemBounds(ToolStripItemRenderEventArgs e) {
			if(ToolstripMode == ToolstripModes.DialogButtons && (DialogButtonStyle & DialogButtonStyles.ShowBorder) == DialogButtonStyles.ShowBorder) {
				// One pixel less in each size, because DrawRectangle with a one-pixel pen covers
				// the pixels at the right and bottom edges of the given size.
				Rectangle r = new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1);
				using(Pen p = new Pen(GlobalColorScheme.Current.Button.BorderColor)) {
					e.Graphics.DrawRectangle(p, r);
				}
			}
		}

		/// <summary>
		/// Order matters: the fill goes first so the base selection highlight paints over it, and
		/// the border goes last so it stays on top.
		/// </summary>
		protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e) {

			RenderDefaultStateItemBackground(e);
			base.OnRenderItemBackground(e);
			RenderDefaultStateItemBounds(e);

		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) {

			RenderDefaultStateItemBackground(e);
			base.OnRenderButtonBackground(e);
			RenderDefaultStateItemBounds(e);

		}
		protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e) {

			RenderDefaultStateItemBackground(e);
			base.OnRenderSplitButtonBackground(e);
			RenderDefaultStateItemBounds(e);

		}
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
			base.OnRenderMenuItemBackground(e);
		}


		Color GetArrowColor(ToolStripArrowRenderEventArgs e) {
			var element = GetElementForItem(e.Item);
			Color cArrow = element.Default.Foreground;
			return cArrow;
		}

		/// <summary>
		/// Draws the arrow at 75 percent size with the unemphasized 1.5 line weight, in the
		/// element's Default foreground.
		/// </summary>
		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e) {
			DropDownArrow.RenderWin10(e.Graphics, e.ArrowRectangle, e.Direction, 75, GetArrowColor(e), false);
		}

		/// <summary>
		/// Left empty, so status labels get no background of their own and the strip background
		/// shows through.
		/// </summary>
		protected override void OnRenderToolStripStatusLabelBackground(ToolStripItemRenderEventArgs e) {
		}


		protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e) {
			base.OnRenderSeparator(e);
		}

		/// <summary>
		/// Empty body, so no sizing grip is drawn.
		/// </summary>
		protected override void OnRenderStatusStripSizingGrip(ToolStripRenderEventArgs e) {
		}

		protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e) {
			base.OnRenderOverflowButtonBackground(e);
		}

		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e) {
			// Recolors the overflow drop-down itself with the toolbar colors each time one of its
			// buttons is painted.
			if(e.ToolStrip is ToolStripOverflow) {
				e.ToolStrip.BackColor = GlobalColorScheme.Current.ToolBar.Default.Background;
				e.ToolStrip.ForeColor = GlobalColorScheme.Current.ToolBar.Default.Foreground;
			}
			RenderDefaultStateItemBackground(e);
			base.OnRenderDropDownButtonBackground(e);
			RenderDefaultStateItemBounds(e);
		}

		protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e) {
			// Unselected items get the image margin color behind the check; selected ones keep the
			// highlight the base already drew.
			if(!e.Item.Selected) {
				using(SolidBrush b1 = new SolidBrush(base.ColorTable.ImageMarginGradientBegin)) {
					e.Graphics.FillRectangle(b1, e.ImageRectangle);
				}
			}
			// A font is created and disposed for each check mark; the glyph is centered in the
			// image rectangle in the toolbar foreground.
			using(Font font = new Font("Segoe UI Symbol", 12f, FontStyle.Regular, GraphicsUnit.Point)) {
				using(SolidBrush b = new SolidBrush(GlobalColorScheme.Current.ToolBar.Default.Foreground)) {
					using(StringFormat sfCenter = new StringFormat()) {
						sfCenter.Alignment = StringAlignment.Center;
						sfCenter.LineAlignment = StringAlignment.Center;
						e.Graphics.DrawString("✔", font, b, e.ImageRectangle, sfCenter);
					}
				}
			}
		}



		public static void InitToolstripContainer(ToolStripContainer ts) {
		}
		/// <summary>
		/// Hides the move grip; InitStatusstrip does the same for status strips.
		/// </summary>
		public static void InitToolstrip(ToolStrip ts) {
			ts.GripStyle = ToolStripGripStyle.Hidden;
		}
		public static void InitStatusstrip(StatusStrip ss) {
			ss.GripStyle = ToolStripGripStyle.Hidden;
		}
		public static void InitMenustrip(MenuStrip ms) {
		}
		public static void InitContextMenustrip(ContextMenuStrip ms) {
		}

		static void ResetBackColorRecursive(ToolStripItemCollection items) {
			foreach(ToolStripItem itm in items) {
				ToolStripMenuItem mi = itm as ToolStripMenuItem;
				if(mi != null)
					ResetBackColorRecursive(mi.DropDownItems);
			}
		}

	}
}
