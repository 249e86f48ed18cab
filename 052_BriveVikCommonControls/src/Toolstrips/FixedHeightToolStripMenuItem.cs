using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Class to provide a fixed height in drop down menus. This makes the DropDowns higher
	/// than if an ToolStripImageSeparator is used and enables to use ImageScaling.
	/// </summary>
	public class FixedHeightToolStripMenuItem : ToolStripMenuItem
	{
		protected override void OnDropDownOpened(EventArgs e)
		{
			base.OnDropDownOpened(e);
		}

		protected override void OnDropDownShow(EventArgs e)
		{
			// fix for drop down height to image height
			if (this.DropDown != null)
			{
				// get internal hidden value from DropDown
				PropertyInfo pi = this.DropDown.GetType().GetProperty("MaxItemSize",
					BindingFlags.Instance | BindingFlags.NonPublic);
				if (pi != null)
				{
					Size curMaxItemSize = (Size)pi.GetValue(this.DropDown, null);
					Size newMaxItemSize = curMaxItemSize;
					// Item height is raised to the image height plus 6 pixels and never lowered.
					// Example: 32 px images give at least 38.
					newMaxItemSize.Height = Math.Max(curMaxItemSize.Height, DropDown.ImageScalingSize.Height + 6);
					if (curMaxItemSize != newMaxItemSize)
					{
						// if new value differs, set the internal hidden value
						FieldInfo fi = DropDown.GetType().GetField("maxItemSize", BindingFlags.Instance | BindingFlags.NonPublic);
						if (fi != null)
						{
							fi.SetValue(this.DropDown, newMaxItemSize);
						}
					}
				}
			}
			// The adjustment must happen before the base call, which lays out and shows the
			// drop-down.
			base.OnDropDownShow(e);
		}

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			ToolStripDropDown dropDown = base.CreateDefaultDropDown();
			return dropDown;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
		}
	}
}
