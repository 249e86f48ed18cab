/*
 * A ToolStripMenuItem bound to a Command. It follows the same pattern: detach from the old
 * command, attach to the new one, sync from the command through CommandToolStripSyncHelper, and
 * call BeginExecute on click. Here every command is resynced when the item gets an owner or Update
 * runs, not only icon providers. The static NotifyToolstripChanged walks an item collection and
 * its nested drop-downs, and resyncs each bound menu item it finds. Command-driven properties are
 * hidden from the designer and kept out of generated code.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using System.Drawing;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.CommandSupport.CommandUpdater;
using BriveVik.Common.Logging;

namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// Derived menu item that can refer to a Command object
    /// </summary>
    [Designer("System.Windows.Forms.Design.ToolStripMenuItemDesigner, System.Design")]
    public class CommandBoundToolStripMenuItem
        : ToolStripMenuItem,
        ICommandBoundItem,
        ICommandBoundToolstripItem,
        IDelayedCommandImageInitialize,
        IUpdateableToolStripItem
    {
        // associated Command
        private Command m_command;
        /// <summary>
        /// Becomes true the first time Update runs and stays true; UsePlaceholderImage reads it.
        /// </summary>
        private bool _bUpdateCalled;

        /// <summary>
        /// Creates a new, unbound instance with no command default image.
        /// </summary>
        public CommandBoundToolStripMenuItem()
       {
            Init();
        }
        /// <summary>
        /// Creates a new, bound instance with specified command default image.
        /// </summary>
        /// <param name="c"></param>
        public CommandBoundToolStripMenuItem( Command c )
        {
            // Assigning the command syncs from it first. Init then disables the item, and the next
            // line restores c.Enabled; a null c throws there.
            Command = c;
            Init();
            Enabled = c.Enabled;
        }
        protected override void Dispose( bool disposing )
        {
            // Clearing the command unsubscribes from UpdateUIRequired, so the command no longer
            // references this disposed item. From the finalizer nothing is touched: clearing also
            // disables the item, which repaints it.
            if( disposing )
                Command = null;
            base.Dispose( disposing );
        }

        private void Init()
        {
            Enabled = false;
        }
        public Command Command
        {
            get
            {
                return m_command;
            }
            set
            {
                // Detaching before the overwrite stops the old command from raising
                // UpdateUIRequired into this item.
                DetachCommand();
                m_command = value;
                AttachCommand();
                if( m_command == null )
                    Enabled = false;
            }
        }
        //--------------------------------------------------------
        private void AttachCommand()
        {
            if( m_command != null )
            {
                m_command.UpdateUIRequired += command_UpdateUIRequired;
                // The sync right after subscribing makes a newly bound item show the command's
                // current state.
                SyncSettingsFromCommand();
            }
        }
        //--------------------------------------------------------
        private void DetachCommand()
        {
            if( m_command != null )
            {
                m_command.UpdateUIRequired -= command_UpdateUIRequired;
            }
        }
        //--------------------------------------------------
        private void command_UpdateUIRequired( object sender, EventArgs e )
        {
            SyncSettingsFromCommand();
        }
        //--------------------------------------------------
        private void SyncSettingsFromCommand()
        {
            if( Command == null )
                return;
            CommandToolStripSyncHelper.SyncCommandToToolStripItem( Command, this );
        }

        protected override void OnClick( EventArgs e )
        {
            base.OnClick( e );
            // Reading the field once keeps the null check and the BeginExecute call on the same
            // command, even if a Click handler changed Command.
            var c = m_command;
            if( c == null )return;
            c.BeginExecute(this, true);
        }
        //---------------------------
        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
        }
        //----------------------------
        protected override void OnOwnerChanged( EventArgs e )
        {
            base.OnOwnerChanged( e );
            // Gaining an owner triggers a full sync for any bound command. Losing the owner (Owner
            // null) does nothing.
            if( Owner != null )
            {
                SyncSettingsFromCommand();
            }
        }
        //-------------------------------
        /// <summary>
        /// Update the display representation of this item when the command changes state.
        /// </summary>
        public void Update()
        {
            // Setting the flag first makes UsePlaceholderImage return false during this sync if
            // the item is already sited.
            _bUpdateCalled = true;
            SyncSettingsFromCommand();
        }

        bool IDelayedCommandImageInitialize.UsePlaceholderImage()
        {
            // True when the item has no owner or Update has never run. For example, a sited item
            // that has not been updated still reports true.
            return Owner == null || _bUpdateCalled == false;
        }
        #region SerializationOverridenProperties

        /// <summary>
        /// None of these methods returns true, so these eight properties are never written by the
        /// designer.
        /// </summary>
        private bool ShouldSerializeText()
        {
            return false;
        }
        private bool ShouldSerializeImage()
        {
            return false;
        }
        private bool ShouldSerializeVisible()
        {
            return false;
        }
        private bool ShouldSerializeEnabled()
        {
            return false;
        }
        private bool ShouldSerializeImageTransparentColor()
        {
            return false;
        }
        private bool ShouldSerializeToolTipText()
        {
            return false;
        }
        private bool ShouldSerializeCheckState()
        {
            return false;
        }
        private bool ShouldSerializeCheckOnClick()
        {
            return false;
        }
        /// <summary>
        /// Hides the base ShortcutKeys with new. It stays visible in the property grid but is not
        /// serialized.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public new Keys ShortcutKeys
        {
            get
            {
                return base.ShortcutKeys;
            }
            set
            {
                base.ShortcutKeys = value;
            }
        }
        /// <summary>
        /// Hides the base member without new; the attributes apply only when it is accessed through
        /// this type.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public string ShortcutKeyDisplayString
        {
            get
            {
                return base.ShortcutKeyDisplayString;
            }
            set
            {
                base.ShortcutKeyDisplayString = value;
            }
        }
        [ReadOnly( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        [ReadOnly( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public string ToolTipText
        {
            get
            {
                return base.ToolTipText;
            }
            set
            {
                base.ToolTipText = value;
            }
        }
        [ReadOnly( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable( false )]
        public override Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                try
                {
                    // An exception from the transparency check or from the base setter is
                    // swallowed, so the item may keep its old image.
                    TraceHelper.Assert( ImageTransparentColor == Color.Empty, false );
                    base.Image = value;
                }
                catch
                {
                }
            }
        }
        [ReadOnly( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable( false )]
        public Color ImageTransparentColor
        {
            get
            {
                return base.ImageTransparentColor;
            }
            set
            {
                base.ImageTransparentColor = value;
            }
        }
        [ReadOnly( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Localizable( false )]
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }
        /// <summary>
        /// Hides Tag only to keep it out of designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public object Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }
        #endregion
        //-------------------------------
        public void NotifyToolstripChanged()
        {
            // Resyncs this item from its command; it does nothing when no command is bound.
            SyncSettingsFromCommand();
        }

        /// <summary>
        /// Recurses depth-first through the collection. For a top-level File item whose drop-down
        /// holds a Recent submenu of bound items, File is synced if it is bound, then its
        /// DropDownItems are visited, then Recent's.
        /// </summary>
        public static void NotifyToolstripChanged( System.Windows.Forms.ToolStripItemCollection items )
        {
            foreach( ToolStripItem i in items )
            {
                var cbo = i as CommandBoundToolStripMenuItem;
                if( cbo != null )
                {
                    cbo.NotifyToolstripChanged();
                }
                // Checked separately from the bound cast, so children are also visited under
                // drop-down items that are not CommandBoundToolStripMenuItem, such as plain menu
                // items or split buttons; an item that is both gets synced and recursed.
                var tsddi = i as System.Windows.Forms.ToolStripDropDownItem;
                if( tsddi != null && tsddi.HasDropDownItems )
                {
                    NotifyToolstripChanged( tsddi.DropDownItems );
                }
            }
        }
    }



}
