using System;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// A combo box with greyed out items.
    /// </summary>
    [Obsolete("ImageComboBox verwenden und ItemEnabledRequested-Event behandeln")]
    public partial class GrayedComboBox : ImageComboBox
    {
        public GrayedComboBox()
            : base()
        {
            this.ItemEnabledRequested += new RequestItemEnabledDelegate(GrayedComboBox_ItemEnabledRequested);
        }

        private void GrayedComboBox_ItemEnabledRequested(object sender, object item, out bool enabled)
        {
            // Without a delegate every item is enabled; otherwise an item is enabled only when the
            // delegate reports it as not grayed.
            enabled = getGrayedState == null ? true : !getGrayedState(item);
        }


        /// <summary>
        /// Called when drawing items. Determines if the item is to be drawn grayed.
        /// </summary>
        [System.ComponentModel.Description("Called when drawing items. Determines if the item is to be drawn grayed.")]
        public GetGrayedStateDelegate GetGrayedState
        {
            // Write-only; null restores the all-enabled behaviour.
            set { getGrayedState = value; }
        }

    }
}
