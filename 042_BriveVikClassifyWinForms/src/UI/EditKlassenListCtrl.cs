/*
 * A callback type that takes a Werteklasse, returns a bool, and passes back an image through its
 * displayIcon out parameter.
 */
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Helpers;
using BriveVik.Common.Controls.ToolStrip;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Collections;

using BriveVik.CommonResources.Images;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;

namespace BriveVik.Classify.WinForms.UI
{
	public delegate bool EditWerteklasseHandler(Werteklasse wk, out System.Drawing.Image displayIcon);
}
