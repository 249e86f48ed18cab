using BriveVik.Common.CommandSupport;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
    /// <summary>
    /// Allows modification of the automatic scroll behaviour for <see cref="AutoScrollPanel"/>.
    /// </summary>
    public delegate void AutoScrollToControlEventHandler(object sender, AutoScrollToControlEventArgs e);
}
