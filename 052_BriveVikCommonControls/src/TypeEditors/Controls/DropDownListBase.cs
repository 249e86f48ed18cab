/*
 * The base for the owner-drawn drop-down lists in this folder. A static constructor registers a
 * theming callback that stores the color scheme's highlight background per instance. Subclasses
 * call DrawItemBackground to fill selected rows in that color before drawing their own content.
 * The preferred size is at least as large as the proposed size and tall enough for up to ten rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class DropDownListBase : ListBox
    {
        /// <summary>
        /// Starts as the system highlight color until a theme replaces it.
        /// </summary>
        private Color highlightedBackground = SystemColors.Highlight;

        public DropDownListBase()
            : base()
        {
        }


        /// <summary>
        /// Runs once for the type, before the first instance is created, so every list gets the
        /// callback.
        /// </summary>
        static DropDownListBase()
        {
            AmbientColorTheming.SetCustomTheming(typeof(DropDownListBase), (c, e) => ApplyTheme(c, e), false, true);
        }

        private static void ApplyTheme(Control c, ApplyColorSchemeArgs e)
        {
            var ddlb = c as DropDownListBase;
            // Ignores controls that are not DropDownListBase instances.
            if (ddlb == null) return;
            ddlb.highlightedBackground = e.ColorScheme.Highlight.Background;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Applied after the native handle exists, on every handle creation.
            System.Windows.Forms.ControlExtensions.SetExplorerTheme(this);
            return;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            size.Width = Math.Max(size.Width, proposedSize.Width);
            // Room for the items plus one row, capped at ten rows: 3 items of height 16 need 64
            // pixels, while 20 items stop at 160.
            int y = Math.Min(10, Items.Count + 1) * ItemHeight;
            size.Height = Math.Max(size.Height, y);
            return size;
        }

        protected void DrawItemBackground(DrawItemEventArgs e)
        {
            // Unselected rows are not painted here, so they keep the background the list already
            // has.
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            // draw the selection rectangle
            if (!selected) return;

            // The fill uses the themed highlightedBackground field.
            using (SolidBrush br = new SolidBrush(highlightedBackground))
            {
                e.Graphics.FillRectangle(br, e.Bounds);
            }

            return;
        }

    }

}
