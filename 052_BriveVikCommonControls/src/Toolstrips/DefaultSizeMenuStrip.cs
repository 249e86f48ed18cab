using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.HighDPI;

namespace BriveVik.Common.Controls.Toolstrips
{
    /// <summary>
    /// Menu strip that keeps item padding and margin in step with the preferred border width,
    /// including every submenu as it opens and again after the input mode changes.
    /// </summary>
    public class DefaultSizeMenuStrip : MenuStrip
    {
        public DefaultSizeMenuStrip()
        {
            ItemAdded += DefaultSizeMenuStrip_ItemAdded;
            ItemRemoved += DefaultSizeMenuStrip_ItemRemoved;

            // UIInputSettings.Instance outlives this strip, so Dispose must remove this handler or
            // the strip stays referenced.
            UIInputSettings.Instance.UIInputModeChanged += UIInputModeChanged;
        }

        protected override void Dispose(bool disposing)
        {
            ItemAdded -= DefaultSizeMenuStrip_ItemAdded;
            ItemRemoved -= DefaultSizeMenuStrip_ItemRemoved;

            UIInputSettings.Instance.UIInputModeChanged -= UIInputModeChanged;

            base.Dispose(disposing);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        /// <summary>
        /// Gets the preferred border width.
        /// </summary>
        /// <value>
        /// The preferred border width.
        /// </value>
        public static int PreferredBorderWidth
        {
            get
            {
                //  According to the documentation, the two SystemInformation values
                //  must be multiplied to obtain the actual size.
                int border = SystemInformation.BorderSize.Width * SystemInformation.BorderMultiplierFactor * HighDPIExtensionMethods.BorderMultiplierFactor;

                //  With finger UI inputs in particular, the distance between neighbouring menu items tends to be much
                //  smaller compared to typical mouse-driven UI's. To avoid mis-taps, tappable elements must have
                //  extra space around them in touch-driven environments.
                if (UIInputSettings.Instance.CurrentUIInputMode == UIInputModes.Finger)
                    border += UIInputSettings.ExtraItemBorderWidth;
                return border;
            }
        }

        private void DefaultSizeMenuStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            if (e == null)
                return;
            if (e.Item == null)
                return;
            SetItemPadding(e.Item, PreferredBorderWidth);
            ListenToOpening(e.Item);
        }

        private void DefaultSizeMenuStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            if (e == null)
                return;
            if (e.Item == null)
                return;
            UnlistenToOpening(e.Item);
        }

        public void CheckItemSizes()
        {
            UpdateItemPaddings();
        }

        private void ListenToOpening(ToolStripItem tsi)
        {
            if (!(tsi is ToolStripDropDownItem dropDownItem))
                return;
            dropDownItem.DropDownOpening += tsmi_DropDownOpening;
        }

        private void UnlistenToOpening(ToolStripItem tsi)
        {
            if (!(tsi is ToolStripDropDownItem dropDownItem))
                return;
            dropDownItem.DropDownOpening -= tsmi_DropDownOpening;
        }

        private void tsmi_DropDownOpening(object sender, EventArgs e)
        {
            if (!(sender is ToolStripDropDownItem item))
                return;
            // Submenu items are padded each time they open, so they pick up the current input mode
            // without being tracked when added.
            SetMenuPaddingsRecursive(item.DropDownItems, PreferredBorderWidth);
        }

        private void UpdateItemPaddings()
        {
            // Read once so every top-level item gets the same width even if the mode changes
            // during the loop.
            int borderWidth = PreferredBorderWidth;
            foreach (ToolStripItem item in Items.Cast<ToolStripItem>())
                SetItemPadding(item, borderWidth);
        }

        public static void SetMenuPaddingsRecursive(ToolStripItemCollection items, int borderWidth)
        {
            if (items == null)
                return;
            foreach (ToolStripItem item in items.Cast<ToolStripItem>())
            {
                SetItemPadding(item, borderWidth);
                if (item is ToolStripDropDownItem dropDownItem)
                    SetMenuPaddingsRecursive(dropDownItem.DropDownItems, borderWidth);
            }
        }
        public static void SetItemPadding(ToolStripItem item, int borderWidth)
        {
            Padding padding;
            Padding margin;
            // A width of exactly 1 uses fixed values, so no 0 on top and bottom comes from 1 / 2.
            if (borderWidth == 1)
            {
                padding = new Padding(0, 1, 0, 1);
                margin = new Padding(0, 0, 0, 0);
            }
            else
            {
                // The item's left and right spacing (padding plus margin) is split evenly between
                // padding and margin, so repeated calls keep it; for example, a left padding of 8
                // and margin of 0 become 4 and 4, and stay so. The vertical values split the border
                // width, so a width of 6 gives 3 above and 3 below.
                padding = new Padding((item.Padding.Left + item.Margin.Left) / 2, borderWidth / 2, (item.Padding.Right + item.Margin.Right) / 2, borderWidth / 2);
                margin = new Padding((item.Padding.Left + item.Margin.Left) / 2, borderWidth / 2, (item.Padding.Right + item.Margin.Right) / 2, borderWidth / 2);
            }
            // Margin is only rewritten when padding differs, so a margin changed elsewhere stays
            // as it is while padding matches.
            if (item.Padding != padding)
            {
                item.Padding = padding;
                item.Margin = margin;
            }
        }

        private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
        {
            // A strip without a parent is skipped. It is padded again through CheckItemSizes or as
            // items are added.
            if (Parent == null)
            {
                return;
            }

            // The update is queued through Deferrer rather than run inside the mode-change
            // handler.
            Deferrer.EnqueueDeferredAction(UpdateItemPaddings);
        }
    }
}
