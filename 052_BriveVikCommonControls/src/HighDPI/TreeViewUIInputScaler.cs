/*
 * Keeps a TreeView's item height in step with the application's input mode. It subscribes to the
 * shared UIInputSettings instance when created and unsubscribes on disposal. Each mode change, and
 * also assigning the TreeView, becomes a queued call to Apply with the old and new mode. Apply
 * adds ExtraItemHeight when going from mouse to touch and takes it off when going back.
 */
namespace BriveVik.Common.Controls.HighDPI
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using BriveVik.Common;

    /// <summary>
    /// Makes the items of a TreeView higher in touch mode (by UIInputSettings.ExtraItemHeight)
    /// and lower again when the mode goes back, like FlexGridUIInputScaler does for a grid.
    /// </summary>
    [ToolboxItem(false)]
    public class TreeViewUIInputScaler : Component
    {
        private TreeView m_treeView;

        public TreeViewUIInputScaler()
        {
            UIInputSettings.Instance.UIInputModeChanged += new UIInputModeChangedEventHandler(this.UIInputModeChanged);
        }

        public TreeViewUIInputScaler(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public TreeView TreeView
        {
            get { return this.m_treeView; }
            set
            {
                this.m_treeView = value;
                // Treats the tree as starting in mouse mode, so a tree assigned while in touch
                // mode gets the extra height.
                this.ApplyDeferred(UIInputModes.Mouse, UIInputSettings.Instance.CurrentUIInputMode);
            }
        }

        /// <summary>
        /// Checks the tree again when it runs, because the call is queued and the tree may have
        /// been cleared or disposed by then. Example: a height of 16 becomes 26 on mouse to touch
        /// and 16 again on touch to mouse, while a height of 16 or less is left as it is.
        /// </summary>
        private void Apply(UIInputModes oldMode, UIInputModes newMode)
        {
            if (this.TreeView == null || this.TreeView.IsDisposed)
                return;
            if (oldMode == newMode)
                return;

            if (oldMode == UIInputModes.Mouse && newMode == UIInputModes.Touch)
                this.TreeView.ItemHeight = this.TreeView.ItemHeight + UIInputSettings.ExtraItemHeight;
            else if (oldMode == UIInputModes.Touch && newMode == UIInputModes.Mouse &&
                     this.TreeView.ItemHeight > 16)
                this.TreeView.ItemHeight = this.TreeView.ItemHeight - UIInputSettings.ExtraItemHeight;
        }

        private void ApplyDeferred(UIInputModes oldMode, UIInputModes newMode)
        {
            Deferrer.EnqueueDeferredAction(() => this.Apply(oldMode, newMode));
        }

        private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
        {
            this.ApplyDeferred(e.OldMode, e.NewMode);
        }

        protected override void Dispose(bool disposing)
        {
            UIInputSettings.Instance.UIInputModeChanged -= new UIInputModeChangedEventHandler(this.UIInputModeChanged);
            base.Dispose(disposing);
        }
    }
}
