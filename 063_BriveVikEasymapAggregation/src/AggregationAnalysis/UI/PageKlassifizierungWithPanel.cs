/*
 * Lets a caller attach one extra control to this classification page, docked at the top, keeping
 * edit controls ahead of it in the z-order and raising the page's minimum height to make room.
 */
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.PropertyPages;


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.UI
{
    internal class PageKlassifizierungWithPanel: PageKlassifizierung
	{
        public PageKlassifizierungWithPanel()
        {
        }

        private Control m_panel;
        public Control Panel 
        { 
            get { return m_panel; }
            set {
                m_panel = value;
                if (m_panel != null) {
                    m_panel.Dock = DockStyle.Top;
                    Controls.Add(m_panel);
                    Controls.SetChildIndex(m_panel, 0);

                    // Edit controls are moved back to the front so the new panel does not end up
                    // above them.
                    foreach (Control ctrl in Controls) {
                        if (ctrl is BriveVik.Classify.WinForms.UI.EditCtrl) {
                            ctrl.BringToFront();
                        }
                    }

                    Size mclSize = this.MinimumSize;
                    // Example: with a minimum height of 200, a 40-pixel panel and a vertical
                    // margin of 6, the minimum height becomes 246.
                    mclSize.Height += m_panel.Height + Margin.Vertical;
                    MinimumSize = mclSize;
                }
                // Layout runs even when the value is null.
                PerformLayout();
            }
        }

	}
}
