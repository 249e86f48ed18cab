/*
 * Supplies colour and font lookups that read from a WinForms Control found through a type
 * descriptor context. RegisterWinformsServiceColors hands the three lookups to
 * TypeEditor_ExtensionMethods. Each lookup asks the context for a Control and converts its
 * ForeColor, BackColor or Font with FromGDI. When there is no context or no control, it returns
 * the caller's default instead.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    internal static class WinformsServiceHelper
    {
        private static Control GetControl(System.ComponentModel.ITypeDescriptorContext context)
        {
            // The null-conditional makes a null context give a null control rather than throw, so
            // each lookup falls back to its default.
            Control control = context?.GetService<Control>();
            return control;
        }

        private static Drawing.Color GetWinformsForeColorColor(System.ComponentModel.ITypeDescriptorContext context, Drawing.Color defaultResult)
        {
            var control = GetControl(context);
            if (control != null)
                return control.ForeColor.FromGDI();
            return defaultResult;
        }

        private static Drawing.Color GetWinformsBackColorColor(System.ComponentModel.ITypeDescriptorContext context, Drawing.Color defaultResult)
        {
            Control control = GetControl(context);
            if (control != null)
                return control.BackColor.FromGDI();
            return defaultResult;
        }

        private static Drawing.Font GetWinformsFont(System.ComponentModel.ITypeDescriptorContext context, Drawing.Font defaultResult)
        {
            Control control = GetControl(context);
            if (control != null)
                return control.Font.FromGDI();
            
            return defaultResult;
        }

        public static void RegisterWinformsServiceColors()
        {
            TypeEditor_ExtensionMethods.RegisterWinformsColorDelegates(GetWinformsForeColorColor,
                GetWinformsBackColorColor, GetWinformsFont);
        }
    }
}
