/*
 * Lets a textual style draw a string using the values in TextualStyleDrawArgs.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.Graphics.Text;

namespace BriveVik.Maps.Layout.Styles
{
    public interface ITextualStyleDrawSupport
    {
        void DrawString(TextualStyleDrawArgs e);
    }
}
