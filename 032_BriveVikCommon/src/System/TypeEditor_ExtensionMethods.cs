/*
 * Resolves the font, colors and text alignment that type editors use for a given
 * ITypeDescriptorContext. Each lookup tries three sources in order: a display-style service
 * obtained from the context, then a delegate registered for WinForms, then a default value. The
 * delegates are static fields shared by every caller, and they stay null until
 * RegisterWinformsColorDelegates is called. Alignment checks only the service and the default.
 * FormFillColor is built from the resolved back and fore colors.
 */
using System.ComponentModel;

using BriveVik.Drawing;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using BriveVik.Common.UIElements;

namespace System
{
    static public class TypeEditor_ExtensionMethods
    {
        #region Static fields
        
        /// <summary>
        /// Each delegate is null until registration, and while it is null its lookup falls straight
        /// through to the default.
        /// </summary>
        private static GetColorDelegate _winformsControlForeColor = null;
        private static GetColorDelegate _winformsControlBackColor = null;
        private static GetFontDelegate _winformsControlFont = null;

        #endregion

        #region Private static methods
        /// <summary>
        /// Returns null both for a null context and for a context without the service, so callers
        /// need only one null check.
        /// </summary>
        private static ITypeDescriptorContextDisplayStyle GetTypeDescriptorContextDisplayStyle(ITypeDescriptorContext context)
        {
            var service = (context == null) ? null : context.GetService<ITypeDescriptorContextDisplayStyle>();
            return service;
        }
        #endregion

        #region Static method implementations

        /// <summary>
        /// A service found on the context wins even when a WinForms delegate is registered, and the
        /// delegate gets the caller's default so it can fall back to it.
        /// </summary>
        static public Font Font(this ITypeDescriptorContext context, Font defaultFont)
        {
            var service = GetTypeDescriptorContextDisplayStyle(context);
            
            if (service != null)
                return service.Font;
            else if (_winformsControlFont != null)
                return _winformsControlFont(context, defaultFont);
            else
                return defaultFont;
        }
        static public Font Font(this ITypeDescriptorContext context)
        {
            // With no service and no delegate, the result is the system dialog font.
            return context.Font(SystemFonts.DialogFont);
        }

        // ForeColor
        static public Color ForeColor(this ITypeDescriptorContext context, Color defaultColor)
        {
            var service = GetTypeDescriptorContextDisplayStyle(context);

            if (service != null)
                return service.ForeColor;
            else if (_winformsControlForeColor != null)
                return _winformsControlForeColor(context, defaultColor);
            else
                return defaultColor;
        }
        static public Color ForeColor(this ITypeDescriptorContext context)
        {
            // A null context returns ControlText directly, and any other context runs the full
            // chain with ControlText as its default.
            if (context == null)
                return SystemColors.ControlText;
            else
                return context.ForeColor(SystemColors.ControlText);
        }

        // BackColor
        static public Color BackColor(this ITypeDescriptorContext context, Color defaultColor)
        {
            var service = GetTypeDescriptorContextDisplayStyle(context);

            if (service != null)
                return service.BackColor;
            else if (_winformsControlBackColor != null)
                return _winformsControlBackColor(context, defaultColor);
            else
                return defaultColor;
        }
        static public Color BackColor(this ITypeDescriptorContext context)
        {
            // The null case mirrors ForeColor, with Control as the default background.
            if (context == null)
                return SystemColors.Control;
            else
                return context.BackColor(SystemColors.Control);
        }

        // StringAlignment
        static public StringAlignment StringAlignment(this ITypeDescriptorContext context, StringAlignment defaultAlignment = BriveVik.Drawing.StringAlignment.Near)
        {
            var service = GetTypeDescriptorContextDisplayStyle(context);

            // Alignment has no WinForms delegate step, so without a service the default is always
            // returned.
            var result = (service != null) ? service.Alignment : defaultAlignment;

            return result;
        }

        #region Implemented in terms of... properties and methods
        // FormFillColor
        static public Color FormFillColor(this ITypeDescriptorContext context)
        {
            // Both colors go through the full chain, so the fill follows whichever source styles
            // the editor.
            var backColor = context.BackColor();
            var foreColor = context.ForeColor();

            var result = backColor.Mix(foreColor, 50.0f);

            return result;
        }
        #endregion

        #endregion

        #region Winforms plugin methods
        /// <summary>
        /// Each call overwrites all three delegates, so passing null for any of them clears that
        /// override.
        /// </summary>
        public static void RegisterWinformsColorDelegates(
            GetColorDelegate winformsControlForeColor, 
            GetColorDelegate winformsControlBackColor, 
            GetFontDelegate winformsControlFont)
        {
            _winformsControlForeColor = winformsControlForeColor;
            _winformsControlBackColor = winformsControlBackColor;
            _winformsControlFont = winformsControlFont;
        }
        #endregion
    }
}
