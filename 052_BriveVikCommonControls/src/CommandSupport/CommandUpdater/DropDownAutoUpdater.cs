using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
    {
    /// <summary>
    /// Component to recieve the Opening event of dropdown strips to update commands before the dropdown appears.
    /// </summary>
    public class DropDownAutoUpdater : Component
        {
        /// <summary>
        /// Refreshes command states in the Opening event of a dropdown, just before it appears.
        /// </summary>
        private ToolStripDropDown m_dropDownStrip;
        private IContainer components;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DropDownAutoUpdater()
            {
            InitializeComponent();
            }

        /// <summary>
        /// Constructor, allows to add it to a container (as every other component).
        /// </summary>
        /// <param name="container">The container to which to add to.</param>
        public DropDownAutoUpdater(IContainer container)
            {
            // Adding to the container means disposing the container disposes this component, and
            // that unhooks the strip.
            container.Add(this);
            InitializeComponent();
            }

        /// <summary>
        /// Cleans up the used resources.
        /// </summary>
        /// <param name="disposing">If true manually called, otherwise called by the GC due to the destructor</param>
        protected override void Dispose(bool disposing)
            {
            // make sure we're not referencing the opening delegate anymore
            DropDownStrip = null;
            base.Dispose(disposing);
            }

        /// <summary>
        /// The ToolstripDropdown or ToolstripContextMenuStrip for which to run the updates on Opening.
        /// </summary>
        public ToolStripDropDown DropDownStrip
            {
            get
                {
                return m_dropDownStrip;
                }
            set
                {
                // The old strip is detached before the new one is stored. Assigning the same strip
                // twice therefore still leaves exactly one subscription.
                DetachDropDownStripStrip();
                m_dropDownStrip = value;
                AttachDropDownStripStrip();
                }
            }

        private void DetachDropDownStripStrip()
            {
            // Nothing is hooked at design time, so the designer never runs command updates.
            if (m_dropDownStrip == null || DesignMode)
                {
                return;
                }
            m_dropDownStrip.Opening -= DropDownStrip_Opening;
            }

        private void AttachDropDownStripStrip()
            {
            if (m_dropDownStrip == null || DesignMode)
                {
                return;
                }
            m_dropDownStrip.Opening += DropDownStrip_Opening;
            }

        private void DropDownStrip_Opening(object sender, CancelEventArgs e)
            {
            // The stored strip is updated, whatever the sender is.
            m_dropDownStrip.UpdateCommandState();
            }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        }
    }
