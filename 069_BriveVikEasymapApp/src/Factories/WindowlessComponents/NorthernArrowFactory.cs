/*
 * Relies on the base factory for creating northern arrow elements and only supplies the palette
 * icon from NorthernArrow's static icon.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    [Browsable(true)]
    public class NorthernArrowFactory : EMElementFactory<EMNorthernArrow, NorthernArrowUI>
    {
        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return NorthernArrow.GetStaticIcon(args);
        }
    }
}
