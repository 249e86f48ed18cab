/*
 * Restyles the docking tab stub so that its background, border and text take the menu bar colors
 * of the global scheme. The selected tab mark takes the focused tab color. Panels open on
 * mouse-up, and no outline is drawn around cells.
 */
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using BriveVik.Theming;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Pen = System.Drawing.Pen;
using Rectangle = System.Drawing.Rectangle;

namespace BriveVik.Easymap.App.Theming.Crownwood
{
	internal class EMTabStub : TabStub
	{


		public EMTabStub(VisualStyle style, bool stubsShowAll) : base(style, stubsShowAll)
		{
		}


		protected override OpenPanelModes GetOpenPanelMode()
		{
			return OpenPanelModes.OnMouseUp;
		}


		protected override TabStub.PaintArgs GetPaintArgs()
		{
			System.Drawing.Color backColor;
			System.Drawing.Color foreColor;
			TabStub.PaintArgs result;
			backColor = BriveVik.Theming.GlobalColorScheme.Current.MenuBar.Default.Background;
			foreColor = BriveVik.Theming.GlobalColorScheme.Current.MenuBar.Default.Foreground;
			// Starts from the base arguments and overwrites only the colors and ClearType flag, so
			// any other fields keep their base values.
			result = base.GetPaintArgs();
			result.PanelBackgroundColor = backColor;
			// Both gradient colors are set to one value, which gives a flat background.
			result.BackgroundColor1 = backColor;
			result.BackgroundColor2 = backColor;
			result.BorderColor = foreColor;
			result.TextColor = foreColor;
			result.UseClearType = true;
			result.SelectedTabMarkColor = BriveVik.Theming.GlobalColorScheme.Current.Tabs.Focused.Foreground;
			// The unselected tab mark is derived from the focused menu bar background through
			// Extremize, not taken directly from the tabs scheme.
			result.TabMarkColor = BriveVik.Theming.GlobalColorScheme.Current.MenuBar.Focused.Background.Extremize();
			return result;
		}


		protected override void DrawOutlineForCell(Graphics g, Pen pen, Rectangle rect)
		{
		}


	}

}
