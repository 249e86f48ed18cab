#region

using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Logging;

#endregion

namespace BriveVik.Common.Controls.TreeViews
{
    /// <summary>
    /// Zeichnet Nodes grundsätzlich an die Position der Bounds.
    /// </summary>
    public class DefaultMultiSelTreeNode : BaseMultiSelTreeNode
    {
        public DefaultMultiSelTreeNode()
        {
            Init();
        }

        public DefaultMultiSelTreeNode(string nodeText)
            : base(nodeText)
        {
            Init();
        }


        private void Init()
        {
            Enabled = true;
            Selected = false;
        }

        private static readonly SolidBrush SelectionBrush = new SolidBrush(Color.FromArgb(55, 0, 140, 255));

        public override bool Enabled { get; set; }
        public override bool Selected { get; set; }

        public virtual Brush TextBrush
        {
            get
            {
                if (!Enabled)
                {
                    return SystemBrushes.GrayText;
                }

                if (Selected)
                {
                    if (TreeView is MultiSelTreeView)
                    {
                        return ((MultiSelTreeView)TreeView).GetTextBrush();
                    }

                    return SystemBrushes.HighlightText;
                }

                if (TreeView is MultiSelTreeView)
                {
                    return ((MultiSelTreeView)TreeView).GetTextBrush();
                }

                return SystemBrushes.WindowText;
            }
        }

        public virtual Brush BackgroundBrush
        {
            get
            {
                // Selection takes priority over the disabled state for the background, while the
                // text still uses GrayText when disabled.
                if (Selected && !Enabled)
                {
                    // One SolidBrush is shared for the selected states, like the system brushes.
                    return SelectionBrush;
                }

                if (!Selected && !Enabled)
                {
                    if (TreeView is MultiSelTreeView)
                    {
                        return ((MultiSelTreeView)TreeView).GetBackgroundBrush();
                    }

                    return SystemBrushes.Window;
                }

                if (Selected && Enabled)
                {
                    return SelectionBrush;
                }

                // Focus only shows when the node is not selected, because the selected branch
                // above returns first.
                if (Focused && Enabled)
                {
                    return SystemBrushes.InactiveCaption;
                }

                if (TreeView is MultiSelTreeView)
                {
                    return ((MultiSelTreeView)TreeView).GetBackgroundBrush();
                }

                return SystemBrushes.Window;
            }
        }

        public override void Draw(DrawTreeNodeEventArgs e)
        {
            try
            {
                if (TreeView == null)
                {
                    return;
                }

                // Both brush getters must return a SolidBrush here, or the cast throws and the
                // catch below reports it instead of drawing.
                // Mono repaints the tree on every set, also of an equal colour (a repaint loop);
                // only a change is set.
                Color back = ((SolidBrush)BackgroundBrush).Color;
                Color fore = ((SolidBrush)TextBrush).Color;
                if (BackColor != back)
                    BackColor = back;
                if (ForeColor != fore)
                    ForeColor = fore;


                // und eigentliches Zeichnen übernimmt der Knoten
                Brush fontBrush = TextBrush;
                Brush backgroundBrush = BackgroundBrush;

                // unbedingt bestehende bounds verwenden damit die +/- buttons nicht ausradiert werden
                Rectangle rect = e.Bounds;
                // Widened by one pixel so no vertical line is left at the right edge of the node.
                rect.Width++; // da ansonsten rechts ein Strich bleibt

                if (TreeView is MultiSelTreeView)
                {
                    // The tree's own background is painted first, so a semi-transparent selection
                    // brush blends over it rather than over whatever was drawn before.
                    e.Graphics.FillRectangle(((MultiSelTreeView)TreeView).GetBackgroundBrush(), rect);
                }
                else // wieder das alte verhalten herstellen
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, rect);
                }

                // The selection brush has alpha 55 of 255, so roughly a fifth of its blue shows
                // over the background filled just above.
                e.Graphics.FillRectangle(backgroundBrush, rect);
                e.Graphics.DrawString(Text, TreeView.Font, fontBrush, rect.Left, rect.Top);
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and reported instead of propagating out of the paint
                // handler.
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }
    }
}
