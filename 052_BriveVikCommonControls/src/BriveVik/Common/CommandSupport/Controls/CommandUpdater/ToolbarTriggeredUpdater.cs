using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BriveVik.Common.CommandSupport.Controls.CommandUpdater
{
    /// <summary>
    /// Automatically updates and validates the toolstrip icons when triggered via Update().
    /// </summary>
    public class ToolbarTriggeredUpdater
        : Component
    {
        ToolStrip m_toolStrip;
        IWin32Window m_updateParentWindow;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="c"></param>
        public ToolbarTriggeredUpdater(IContainer c)
        {
            // A null container is allowed; the component must then be disposed by its owner.
            if (c != null)
                c.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            UpdateParentWindow = null;
            Toolbar = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the contained Toolstrip object.
        /// </summary>
        public ToolStrip Toolbar
        {
            get
            {
                return m_toolStrip;
            }
            set
            {
                // No events are hooked; the toolbar refreshes only when Update is called.
                m_toolStrip = value;
            }
        }

        /// <summary>
        /// If not supplied, the Toolbar will be used as the parent window for the Command Update evaluation.
        /// This value needs to be the Form that holds the Toolbar otherwise the ActiveForm will be used
        /// as the parent window.  The ActiveForm may not actually belong to the Toolstrip, in which case a
        /// chain of ownership Commands will not be processed correctly.
        /// </summary>
        public IWin32Window UpdateParentWindow
        {
            get
            {
                return m_updateParentWindow;
            }
            set
            {
                m_updateParentWindow = value;
            }
        }

        /// <summary>
        /// when called will validate all commands owner by COmmandBoundToolstripXXX in the toolbar.
        /// </summary>
        public void Update()
        {
            // Does nothing until a toolbar is set.
            if (Toolbar == null)
                return;
            Toolbar.UpdateCommandState( UpdateParentWindow ?? Toolbar );
            // Runs after the command update, once item visibility may have changed.
            Toolbar.RemoveDuplicateSeparators();
        }
    }
}
