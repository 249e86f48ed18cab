/*
 * Restyles the DotNetMagic tab control so that its colors, fonts and button images come from the
 * application's global color scheme and settings rather than the library defaults. Button images
 * are picked once by DPI scale. The selected tab gets an accent strip across its top edge, and in
 * MultiDocument appearance a baseline is drawn along the bottom, broken under the selected tab.
 * The last seen color scheme is cached in a field, and when the current scheme changes the button
 * images are rebuilt before the background is painted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Forms;
using BriveVik.Theming;
using BriveVik.Drawing;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Brush = System.Drawing.Brush;
using SolidBrush = System.Drawing.SolidBrush;

namespace BriveVik.Easymap.App.Theming.Crownwood
{
	internal class EMTabControl : global::Crownwood.DotNetMagic.Controls.TabControl
	{

		/// <summary>
		/// Color scheme used the last time button images were defined; compared by reference in
		/// OnPaintBackground.
		/// </summary>
		private BriveVik.Theming.IUIColorScheme m_lastColorScheme;


		public EMTabControl() : base()
		{
			this.Font = GlobalSettings.Current.ControlFont;
		}


		protected override void CreatePositions()
		{
			#region doc

			// Drawing positions and widths
			// Array of 6 rows by 13 columns

			_position = new int[,] { 
				{6,  2, 2, 3,  3, 1, 1,  0, 1, 1, 2,  0, 5},
				{1,  1, 0, 2,  3, 2, 1,  1, 2, 1, 3,  2, 0},
				{1,  1, 0, 1,  3, 2, 1,  1, 2, 1, 3,  2, 0},
				{1,  1, 0, 2,  3, 2, 1,  1, 2, 1, 3,  2, 15},
				{1,  1, 0, 2,  3, 2, 1,  1, 2, 1, 3,  2, 15},
				{1,  1, 0, 2,  3, 2, 1,  1, 2, 1, 3,  2, 15}
			};
			#endregion
		}


		protected override void CreateImages()
		{
			System.Drawing.SizeF ratio;

			// Images already loaded means the sizes below were already scaled; returning keeps a
			// second call from multiplying them again.
			if (_internalImages != null)
				return;

			ratio = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);

			IMAGE_BUTTON_WIDTH = (int)((float)IMAGE_BUTTON_WIDTH * ratio.Width);
			IMAGE_BUTTON_HEIGHT = (int)((float)IMAGE_BUTTON_HEIGHT * ratio.Height);

			_buttonWidth = (int)((float)_buttonWidth * ratio.Width);
			_buttonHeight = (int)((float)_buttonHeight * ratio.Height);

			// Snaps the scaled size to one of three bitmap strips, and height always follows
			// width: a scaled width of 40 gives 36x36, 30 gives 24x24, and 20 gives 12x12 with the
			// base class loading its own images.
			if (IMAGE_BUTTON_WIDTH >= 36)
			{
				IMAGE_BUTTON_WIDTH = 36;
				IMAGE_BUTTON_HEIGHT = 36;
				// GetType().BaseType is the library TabControl, so the resource name is resolved
				// against the library type rather than this class.
				_internalImages = ResourceHelper.LoadBitmapStrip(GetType().BaseType, "Crownwood.DotNetMagic.Resources.ImagesTabControl_36.bmp", new Size(IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT), new Point(0, 0));
				return;
			}
			else if (IMAGE_BUTTON_WIDTH >= 24)
			{
				IMAGE_BUTTON_WIDTH = 24;
				IMAGE_BUTTON_HEIGHT = 24;
				_internalImages = ResourceHelper.LoadBitmapStrip(GetType().BaseType, "Crownwood.DotNetMagic.Resources.ImagesTabControl_24.bmp", new Size(IMAGE_BUTTON_WIDTH, IMAGE_BUTTON_HEIGHT), new Point(0, 0));
				return;
			}
			else
			{
				IMAGE_BUTTON_WIDTH = 12;
				IMAGE_BUTTON_HEIGHT = 12;
				base.CreateImages();
			}

		}


		protected override Color OfficeBackColor
		{
			get
			{
				return BriveVik.Theming.GlobalColorScheme.Current.Control.Default.Background;
			}
		}


		protected override bool UseSpecialTabForSelection()
		{
			return false;
		}


		protected override void DrawTabBorder(ref System.Drawing.Rectangle rectTab, global::Crownwood.DotNetMagic.Controls.TabPage page, Graphics g)
		{
			System.Drawing.Color backColor;
			System.Drawing.Rectangle rectTab2;
			int widthPixel;
			int heightPixel;
			int startOffsetPixel;
			backColor = BriveVik.Theming.GlobalColorScheme.Current.Tabs.Default.Background;
			// Lets the base helper draw the border first; the code below only adds the selection
			// accent and baseline on top.
			DrawOffice2016TabBorder(page, g, rectTab, backColor, BriveVik.Theming.GlobalColorScheme.Current.Tabs.Default.Foreground);

			widthPixel =  (int)((2) * (g.DpiX / 96f));
			// The strip is 4 pixels tall at 96 DPI; at 144 DPI it is 4 * 1.5 = 6.
			heightPixel = (int)((4) * (g.DpiY / 96f));
			rectTab2 = rectTab;

			startOffsetPixel = 0;
			// A tab that is not first and not at X 0 is widened one pixel to the left; the width
			// below then grows by 2, so it still reaches one pixel past the right edge.
			if (this.TabPages.IndexOf(page) != 0)
				startOffsetPixel = (rectTab2.X == 0) ? 0 : -1;

			if (page.Selected == true)
			{

				if (Appearance != VisualAppearance.MultiBox)
				{
					using (Brush brush = new SolidBrush(BriveVik.Theming.GlobalColorScheme.Current.Tabs.Focused.Foreground))
					{
						// Y - heightPixel / 2 centers the strip on the tab's top edge; at 96 DPI
						// it spans Y - 2 to Y + 2.
						g.FillRectangle(brush, rectTab2.X + startOffsetPixel, rectTab2.Y - heightPixel / 2, rectTab2.Width +1 - startOffsetPixel, heightPixel);
					}
				}
				if (Appearance == VisualAppearance.MultiDocument)
				{
					IGraphicsStateEx savedState;
					savedState = BriveVik.Drawing.Winforms.GraphicsStateHelper.SaveClip(g);
					try
					{
						// The clip is cleared so the baseline can run the full client width
						// outside the tab rectangle, and it is restored in finally even if drawing
						// throws.
						g.ResetClip();
						using (System.Drawing.Pen foreColor = new System.Drawing.Pen(BriveVik.Theming.GlobalColorScheme.Current.Tabs.Default.Foreground, 0))
						{
							// Two segments, from 0 to the tab's left and from its right to the
							// client edge, leave a gap under the selected tab.
							g.DrawLine(foreColor, 0, rectTab2.Bottom, rectTab2.Left - 1, rectTab2.Bottom);
							g.DrawLine(foreColor, rectTab2.Right, rectTab2.Bottom, this.ClientRectangle.Right, rectTab2.Bottom);

							//straight line left of selected tab tab
							g.DrawLine(foreColor, rectTab2.Left + startOffsetPixel, rectTab2.Bottom - 3, rectTab2.Left + startOffsetPixel, rectTab2.Bottom);
							//straight line right of selected tab tab
							g.DrawLine(foreColor, rectTab2.Right, rectTab2.Bottom - 3, rectTab2.Right, rectTab2.Bottom);
						}
					}
					finally
					{
						BriveVik.Drawing.Winforms.GraphicsStateHelper.RestoreClip(g, savedState);
					}
				}
			}



		}


		protected override Color GetOffice2007BorderColor()
		{
			return BriveVik.Theming.GlobalColorScheme.Current.Tabs.Default.Foreground;
		}


		protected override void DrawInnerBorders(Graphics g)
		{
		}


		protected override Color GetTabTextColor(global::Crownwood.DotNetMagic.Controls.TabPage page, bool highlightText)
		{
			// A highlighted or selected tab uses the focused foreground; every other tab uses the
			// default one.
			if (highlightText || page.Selected)
				return BriveVik.Theming.GlobalColorScheme.Current.Tabs.Focused.Foreground;
			else
				return BriveVik.Theming.GlobalColorScheme.Current.Tabs.Default.Foreground;
		}


		protected override int GetMinimumTabHeight()
		{
			return 0;
		}


		protected override int GetTabPageSpace(Graphics g, global::Crownwood.DotNetMagic.Controls.TabPage page)
		{
			int pixelSize;
			pixelSize = base.GetTabPageSpace(g, page);
			// Each tab is at least as wide as GetDpiAware(100), even if the base measurement of
			// its text is smaller.
			pixelSize = Math.Max(pixelSize, this.GetDpiAware(100));
			return pixelSize;
		}


		protected override ButtonWithStyle CreateTabButtonWithStyle()
		{
			return new EMTabButtonWithStyle(this);
		}


		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Reference comparison: the first paint sees null and defines images, and any switch
			// to another scheme object rebuilds them.
			if (m_lastColorScheme != BriveVik.Theming.GlobalColorScheme.Current) {
				this.DefineButtonImages();
				m_lastColorScheme = BriveVik.Theming.GlobalColorScheme.Current;
			}
			base.OnPaintBackground(e);
		}


		protected override void FillButtonColors(global::Crownwood.DotNetMagic.Controls.TabControl.ButtonColors bc)
		{
			base.FillButtonColors(bc);

			// Active and inactive buttons get the same color, so they look the same whatever their
			// state.
			bc.ActiveButtonColor = BriveVik.Theming.GlobalColorScheme.Current.Control.Default.Foreground;
			bc.InactiveButtonColor = BriveVik.Theming.GlobalColorScheme.Current.Control.Default.Foreground;
		}

	}

}
