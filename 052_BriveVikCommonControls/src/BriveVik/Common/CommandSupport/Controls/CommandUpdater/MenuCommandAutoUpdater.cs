using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BriveVik.Common.CommandSupport.Controls.CommandUpdater
{
    /// <summary>
    /// A component that will automatically update Commands in a MenuStrip as they are displayed.
    /// </summary>
    public class MenuCommandAutoUpdater
        : Component
    {
        private MenuStrip m_menuStrip;
        private IWin32Window m_updateParentWindow;
        //----------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="c"></param>
        public MenuCommandAutoUpdater(IContainer c)
        {
            // A null container is allowed; the component must then be disposed by its owner.
            if (c != null)
                c.Add(this);
        }

        protected override void Dispose( bool disposing )
        {
            // Setting MenuStrip to null detaches every handler, so the strip no longer references
            // this component.
            UpdateParentWindow = null;
            MenuStrip = null;
            base.Dispose( disposing );
        }

        /// <summary>
        /// If not supplied, the MenuStrip will be used as the parent window for the Command Update evaluation.
        /// This value needs to be the Form that holds the MenuStrip otherwise the ActiveForm will be used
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
        /// Gets or sets the MenuStrip component to monitor for updating Command objects.
        /// </summary>
        public MenuStrip MenuStrip
        {
            get
            {
                return m_menuStrip;
            }
            set
            {
                // Handlers come off the old strip before the new one is stored, so a strip is
                // never left attached twice.
                DetachMenuStrip();
                m_menuStrip = value;
                AttachMenuStrip();
            }
        }

        private void DetachMenuStrip()
        {
            // Nothing is attached in design mode, so the detach step is skipped there too.
            if( m_menuStrip == null || DesignMode )
                return;
            // Only top-level menu items are hooked; nested menus are reached by the update call
            // when their parent opens.
            foreach( ToolStripItem item in m_menuStrip.Items )
                DetachMenuItem( item as ToolStripMenuItem );
            m_menuStrip.ItemAdded -= M_menuStrip_ItemAdded;
            m_menuStrip.ItemRemoved -= M_menuStrip_ItemRemoved;
        }

        private void AttachMenuStrip()
        {
            if( m_menuStrip == null || DesignMode )
                return;
            foreach( ToolStripItem item in m_menuStrip.Items )
                AttachMenuItem( item as ToolStripMenuItem );
            m_menuStrip.ItemAdded += M_menuStrip_ItemAdded;
            m_menuStrip.ItemRemoved += M_menuStrip_ItemRemoved;
        }

        private void AttachMenuItem( ToolStripMenuItem mi )
        {
            if( mi == null )
                return;
            mi.DropDownOpening += DropDownOpening;
        }

        private void DetachMenuItem( ToolStripMenuItem mi )
        {
            if( mi == null )
                return;
            mi.DropDownOpening -= DropDownOpening;
        }

        private void M_menuStrip_ItemAdded( object sender, ToolStripItemEventArgs e )
        {
            AttachMenuItem( e.Item as ToolStripMenuItem );
        }

        private void M_menuStrip_ItemRemoved( object sender, ToolStripItemEventArgs e )
        {
            DetachMenuItem( e.Item as ToolStripMenuItem );
        }

        private void DropDownOpening( object sender, EventArgs e )
        {
            var mi = sender as ToolStripMenuItem;
            if( mi == null )
                return;
            // Items with no drop down have nothing to refresh (HasDropDownItems: Mono lacks HasDropDown).
            if( !mi.HasDropDownItems )
                return;
            // Uses the strip itself as the parent window when none is set.
            mi.UpdateCommandState( UpdateParentWindow ?? MenuStrip );
        }
    }
}
