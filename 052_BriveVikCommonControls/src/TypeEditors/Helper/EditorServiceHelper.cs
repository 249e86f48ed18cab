using System;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    public static class EditorServiceHelper
    {
        /// <summary>
        /// Returns the width left for the value column, meaning the editor service control's width
        /// minus its label width. If edSvc is not a Control, it returns nDefault but never less
        /// than 100.
        /// </summary>
        public static int GetLabelWidth(IWindowsFormsEditorService edSvc, int nDefault)
        {
            Control control = edSvc as Control;

            if (control == null)
            {
                return Math.Max(100, nDefault);
            }

            // Fallback when the label width cannot be read. A 300-pixel control gives a 100-pixel
            // label and a 200-pixel result.
            int defaultLabelWidth = control.Width / 3;

            // Das übergebene Control hat eine interne Eigenschaft "InternalLabelWidth".
            // Diese lesen wir über Reflection aus (da sie nicht öffentlich ist).

            try
            {
                // Die InternalLabelWidth-Eigenschaft ermitteln.
                PropertyInfo pi = edSvc.GetType().GetProperty("InternalLabelWidth", BindingFlags.Instance | BindingFlags.NonPublic);

                // Ist unser Control ein GridItem?
                if (pi != null)
                {
                    // LabelWidth auslesen.
                    defaultLabelWidth = (int)(pi.GetValue(edSvc, null));
                }
            }
            catch { }

            return control.Width - defaultLabelWidth;
        }

        /// <summary>
        /// Marks a value that cannot be shown: a red cross over the value box.
        /// </summary>
        public static void PaintError(BriveVik.Drawing.Design.PaintValueEventArgs e)
        {
            PaintError(e.Graphics, e.Bounds);
        }

        public static void PaintError(System.Drawing.Design.PaintValueEventArgs e)
        {
            PaintError(BriveVik.Drawing.Winforms.Extensions.FromGDI(e.Graphics), BriveVik.Drawing.Winforms.Extensions.FromGDI(e.Bounds));
        }

        public static void PaintError(BriveVik.Drawing.IGraphics g, BriveVik.Drawing.Rectangle rc)
        {
            if (g == null || rc.Width <= 1 || rc.Height <= 1)
                return;
            using (var pen = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Red, 1))
            {
                g.DrawLine(pen, rc.Left, rc.Top, rc.Right - 1, rc.Bottom - 1);
                g.DrawLine(pen, rc.Right - 1, rc.Top, rc.Left, rc.Bottom - 1);
            }
        }
    }
}
