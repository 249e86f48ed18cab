using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
    {
    /// <summary>
    /// Component to recieve the DropDownOpening event of dropdown strip items to update commands before the dropdown appears.
    /// </summary>
    public class DropDownItemAutoUpdater : Component
        {
        /// <summary>
        /// Refreshes command states in the DropDownOpening event of a dropdown item, before its
        /// dropdown is shown.
        /// </summary>
        private ToolStripDropDownItem m_dropDownStrip;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DropDownItemAutoUpdater()
        {
        }

        /// <summary>
        /// Constructor, allows to add it to a container (as every other component).
        /// </summary>
        /// <param name="container">The container to which to add to.</param>
        public DropDownItemAutoUpdater(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Cleans up the used resources.
        /// </summary>
        /// <param name="disposing">If true manually called, otherwise called by the GC due to the destructor</param>
        protected override void Dispose(bool disposing)
        {
            // make sure we're not referencing the opening delegate anymore
            DropDownItem = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ToolStripDropDownItem for which to run the updates on DropDownOpening.
        /// </summary>
        public ToolStripDropDownItem DropDownItem
            {
            get
                {
                return m_dropDownStrip;
                }
            set
                {
                // The item is unhooked before the field changes, so the handler is never attached
                // twice. Setting null leaves no subscription behind.
                DetachDropDownStripStrip();
                m_dropDownStrip = value;
                AttachDropDownStripStrip();
                }
            }

        private void DetachDropDownStripStrip()
            {
            // At design time no handler is added or removed.
            if (m_dropDownStrip == null || DesignMode)
                {
                return;
                }
            m_dropDownStrip.DropDownOpening -= DropDownStrip_Opening;
            }

        private void AttachDropDownStripStrip()
            {
            if (m_dropDownStrip == null || DesignMode)
                {
                return;
                }
            m_dropDownStrip.DropDownOpening += DropDownStrip_Opening;
            }

        private void DropDownStrip_Opening(object sender, EventArgs e)
            {
            // Updates the item stored in the field, not the event sender.
            m_dropDownStrip.UpdateCommandState();
            }
        }
    }
