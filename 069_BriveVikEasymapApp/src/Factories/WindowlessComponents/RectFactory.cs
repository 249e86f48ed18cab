/*
 * Creates rectangle elements whose default border pen, default fill and rectangle appearance come
 * from the current global settings instead of the base factory.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    [Browsable(true)]
    public class RectFactory : EMElementFactory<EMRect, RectControlUI>
    {
        protected override Pen DefaultBorderPen
        {
            get
            {
                return GlobalSettings.Current.DefaultPen;
            }
        }
        protected override Brush DefaultFill
        {
            get
            {
                return GlobalSettings.Current.DefaultGeomFill;
            }
        }

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            // Base defaults are applied first, and the appearance from settings then overrides
            // them; the cast expects every element passed here to be a Rect.
            base.InitWithAppDefaults(wc);
            ((Rect)wc).RectElementAppearance = GlobalSettings.Current.DefaultRectElementAppearance;
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return Rect.GetStaticIcon(args);
        }
    }
}
