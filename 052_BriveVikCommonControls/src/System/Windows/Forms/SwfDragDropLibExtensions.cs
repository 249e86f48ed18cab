using BriveVik.Common.Controls.DragDrop.ShellStyle.Internal;
using BriveVik.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Erweitert das Typenuniversum mit einigen für das WinformsControl spezifischen
    /// Eigenschaften
    /// </summary>
    public static class SwfDragDropLibExtensions
    {
        /// <summary>
        /// Das BriveVik.Common DragDrop-Framework verwendet die leichtere
        /// Punktstruktur nach der Version des WPFs. Einige Dienste in .net Framework
        /// benötigen allerdings einen Win32-Pointstruct, der hier erzeugt wird.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static Win32Point ToWin32Point(this BriveVik.Drawing.Point pt)
        {
            // Coordinates are copied one to one. No scaling or screen/client conversion happens
            // here.
            return new Win32Point {x=pt.X, y=pt.Y};
        }
    }
}
