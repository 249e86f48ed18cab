/*
 * Turns an error severity into the icon, label and tooltip text that the node explorer shows for a
 * component. GetErrorMarker picks an image resource per severity and gets a sized bitmap from the
 * shared image cache. GetErrorText gives the matching label, and GetErrorListForTooltip uses that
 * label to build one text block from a component's errors, skipping entries of severity None.
 */
using System.Linq;
using System.Text;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;


namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    internal static class ErrorStateHelper
    {
        public static IImage GetErrorMarker (ErrorSeverity es, Drawing.Size size, Drawing.Color backColor)
        {
            string svgname = null;
            switch(es)
            {
                case ErrorSeverity.None:
                    return null;
                case ErrorSeverity.Information:
                    svgname = Common.Resources.Information;
                    break;
                case ErrorSeverity.Warning:
                    svgname = Common.Resources.Warning;
                    break;
                case ErrorSeverity.Error:
                    svgname = Common.Resources.Error;
                    break; 
            }
            // A severity not handled by the switch leaves svgname null, so it gets no marker.
            if (svgname == null) return null;
            // The key prefix plus the severity name gives each severity its own key, e.g.
            // "ErrorSeverity_Warning"; size and back color are passed separately.
            return Common.Graphics.XamlImageCache.Instance.GetBitmap("ErrorSeverity_" + es.ToString(), svgname, size, backColor);
        }

        public static string GetErrorText(ErrorSeverity es)
        {
            switch (es)
            {
                case ErrorSeverity.Information:
                    return Common.Resources.TextHinweis;
                case ErrorSeverity.Warning:
                    return Common.Resources.TextWarnung;
                case ErrorSeverity.Error:
                    return Common.Resources.TextFehler; 
            }
            // None, and any severity not listed, has no label.
            return null;
        }

        public static string GetErrorListForTooltip(ILTComponent c, string header)
        {
            StringBuilder sb = new StringBuilder();
            IErrorState v = c as IErrorState;
            // A component that does not implement IErrorState, or has no errors, yields null, so
            // no tooltip is shown.
            if (v == null || !v.HasErrors()) return null;
            if (!string.IsNullOrEmpty(header))
            {
                sb.Append(header + ":");
            }
            var errors = v.GetErrors();
            foreach (var e in errors)
            {
                // Entries of severity None are skipped, so the result may hold only the header.
                if (e.Severity == ErrorSeverity.None) continue;
                // Each entry begins with a blank line, then the label and caption, e.g. "Warning:
                // caption", and the description goes on its own line after it.
                string s = "\n" + GetErrorText(e.Severity) + ": " + e.Caption + "\n";
                sb.Append(s);
                sb.AppendLine(e.Description);
            }
            // This is reached only with no header and no entry above None.
            if (sb.Length == 0) return null;
            return sb.ToString();
        }
    }
}
