/*
 * Declares an event handler delegate taking a sender and TagSelectedEventArgs.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Winforms;
using BriveVik.Common.Graphics;

namespace BriveVik.Data.Matching.Internal
{
	public delegate void TagSelectedEventHandler(object sender, BriveVik.Data.Common.Winforms.TagSelectedEventArgs e);
}
