/*
 * Shows per-item tooltips while the list is dropped down. Subscribers supply the text through
 * TooltipRequested. A ToolTip exists only between the drop-down opening and closing. Each item
 * redraw while dropped down either schedules that item's text near its bounds or hides the
 * tooltip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// A combobox to svisualize combobox items forward a tooltip to the parent class.
    /// </summary>
    public partial class ComboboxWithTooltip : ImageComboBox
    {
        #region TooltipRequested events
        /// <summary>
        /// Called when a combobox item tooltip is requested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void TooltipRequestedHandler(object sender, TooltipRequestedArgs e);

        /// <summary>
        /// Provides information about the requested combobox item tooltip
        /// </summary>
        public partial class TooltipRequestedArgs : EventArgs
        {
            public TooltipRequestedArgs(int comboItemIndex)
            {
                this.ComboItemIndex = comboItemIndex;
            }
        }

        /// <summary>
        /// Raised when a combobox item tooltip is requested
        /// </summary>
        public event TooltipRequestedHandler TooltipRequested;
        #endregion

        #region private methods
        private void ComboboxWithTooltip_DropDown(object sender, EventArgs e)
        {
            // The tooltip is created once per opening and takes the InitialDelay configured at
            // that time.
            if(m_tt == null)
            {
                m_tt = new ToolTip();
                m_tt.InitialDelay = InitialDelay;
            }
        }

        private void ComboboxWithTooltip_DropDownClosed(object sender, EventArgs e)
        {
            // Disposing and nulling the tooltip also cancels any pending delayed show, because
            // ShowTooltipDelayed checks for null.
            if(m_tt != null)
            {
                m_tt.Hide(this);
                m_tt.Dispose();
                m_tt = null;
            }
        }

        protected override void DrawComboItem(DrawItemEventArgs e)
        {
            base.DrawComboItem(e);

            if(this.DroppedDown)
            {
                int rsltIndex = -1;

                // Only the highlighted item requests a tooltip. Any other redraw passes -1, which
                // hides the tooltip.
                if((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    rsltIndex = e.Index;

                RaiseTooltipRequested(e.Bounds, rsltIndex);
            }
        }

        private void RaiseTooltipRequested(Rectangle bounds, int comboItemIndex)
        {
            // Without subscribers, or outside an open drop-down, nothing is shown or hidden.
            if(this.TooltipRequested == null)
                return;

            if(m_tt == null)
                return;

            TooltipRequestedArgs e = new TooltipRequestedArgs(comboItemIndex);
            if(comboItemIndex >= 0)
                TooltipRequested(this, e);

            m_ttLocation = Point.Empty;
            if((comboItemIndex >= 0) && !string.IsNullOrEmpty(e.TooltipText))
            {
                m_ttText = e.TooltipText;
                // Places the tooltip 10 pixels left of the item's right edge and 3 pixels below
                // it.
                m_ttLocation = new Point(bounds.Right - 10, bounds.Bottom + 3);

                if(m_tt.InitialDelay == 0)
                {
                    ShowTooltipDelayed();
                }
                else
                {
                    Deferrer.ExecuteDelayed(ShowTooltipDelayed, m_tt.InitialDelay);
                }
            }
            else
            {
                m_ttText = null;
                m_tt.Hide(this);
            }

        }

        /// <summary>
        /// Reads the latest text when it runs, so a later highlight replaces or cancels an earlier
        /// pending show.
        /// </summary>
        private void ShowTooltipDelayed()
        {
            if(m_tt == null)
                return;
            if(string.IsNullOrEmpty(m_ttText))
                m_tt.Hide(this);
            else
                m_tt.Show(m_ttText, this, m_ttLocation.X, m_ttLocation.Y);
        }
        #endregion

    }

}
