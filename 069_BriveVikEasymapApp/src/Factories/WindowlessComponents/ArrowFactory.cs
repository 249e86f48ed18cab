/*
 * Builds arrow elements. It uses the application's default arrow pen as the border pen and takes
 * its icon from the Arrow type's static icon, while insertion is left to the base factory.
 */
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Properties;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using Text = BriveVik.Drawing.Text;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.UIDescriptors;



namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    public class ArrowFactory : EMElementFactory<EMArrow, ArrowControlUI>
    {
        protected override Pen DefaultBorderPen
        {
            // The pen is read from the current global settings on every access, so a changed
            // default applies to arrows created afterwards.
            get { return GlobalSettings.Current.DefaultArrowPen; }
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
        {
            // Insert adds nothing of its own; the result is exactly what the base factory returns.
            return base.Insert(wc, ce, Origin);
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return Arrow.GetStaticIcon(args);
        }
    }
}
