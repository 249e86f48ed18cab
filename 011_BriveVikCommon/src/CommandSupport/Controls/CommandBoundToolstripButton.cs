/*
 * A tool strip button that mirrors a Command's state and hands clicks to it. Setting Command
 * detaches the handler from the previous command, subscribes to UpdateUIRequired on the new one
 * and syncs once at once through CommandToolStripSyncHelper; after that, every time the command
 * raises UpdateUIRequired the sync runs again. The button starts disabled and goes back to
 * disabled whenever its command is cleared. Image refresh for commands implementing IIconProvider
 * waits until the button has an owner, and UsePlaceholderImage stays true until Update has also
 * been called. Designer serialization of the properties supplied by the command is switched off.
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
    /// Derived toolstrip button that can refer to a Command object
    /// </summary>
    [Designer("System.Windows.Forms.Design.ToolStripItemDesigner, System.Design")]
    public class CommandBoundToolstripButton
        : ToolStripButton
        , ICommandBoundItem
        , ICommandBoundToolstripItem
        , IDelayedCommandImageInitialize
        , IUpdateableToolStripItem
    {
        // associated Command
        private Command m_command;
        /// <summary>
        /// Set only by Update; until then UsePlaceholderImage returns true even when the button has
        /// an owner.
        /// </summary>
        private bool _bUpdateCalled;

        /// <summary>
        /// Creates a new, unbound instance with no command default image.
        /// </summary>
        public CommandBoundToolstripButton()
        {
            // Image-only is the default display style, so ShouldSerializeDisplayStyle writes
            // nothing to the designer for it.
            DisplayStyle = ToolStripItemDisplayStyle.Image;
            Init();
        }

        /// <summary>
        /// Creates a new, bound instance with specified command default image.
        /// </summary>
        /// <param name="c"></param>
        public CommandBoundToolstripButton( Command c )
        {
            DisplayStyle = ToolStripItemDisplayStyle.Image;
            Command = c;
            Init();
            // Init disables the button after the sync done by the Command setter, so the command's
            // Enabled is copied back here; without this line a bound button would stay disabled
            // until the command next raises UpdateUIRequired.
            Enabled = c.Enabled;
        }

        /// <summary>
        /// The designer's serializer finds these ShouldSerialize methods by property name; a false
        /// return keeps that property out of the generated form code.
        /// </summary>
        private bool ShouldSerializeDisplayStyle()
        {
            return DisplayStyle != ToolStripItemDisplayStyle.Image;
        }
        /// <summary>
        /// Avoids serializing the base padding.
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializePadding()
        {
            return Padding.All != 1;
        }
        /// <summary>
        /// Text, image, visibility, state and tool tip come from the bound command at run time, so
        /// none of them are written by the designer.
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
        protected override void Dispose(bool disposing)
        {
            // Clearing the command unsubscribes from UpdateUIRequired, so the command no longer
            // holds a reference to this disposed item. From the finalizer nothing is touched:
            // clearing also disables the button, which repaints it.
            if (disposing)
                Command = null;
            base.Dispose(disposing);
        }

        private void Init()
        {
            Enabled = false;
        }
        /// <summary>
        /// Associated menu command
        /// </summary>
        public Command Command
        {
            get
            {
                return m_command;
            }
            set
            {
                // Detaching first stops the old command from updating this button after rebinding;
                // assigning the same command again detaches and re-attaches it, so its handler is
                // never subscribed twice.
                DetachCommand();
                m_command = value;
                AttachCommand();
                // A cleared command leaves the button disabled, the same state as the unbound
                // constructor gives.
                if (m_command == null)
                    Enabled = false;
            }
        }
        //--------------------------------------------------------
        private void AttachCommand()
        {
            if (m_command == null)
                return;
            m_command.UpdateUIRequired += command_UpdateUIRequired;
            // Syncs immediately so the button shows the command's current state without waiting
            // for its next change.
            command_UpdateUIRequired(this, EventArgs.Empty);
        }
        //--------------------------------------------------------
        private void DetachCommand()
        {
            if (m_command == null)
                return;
            m_command.UpdateUIRequired -= command_UpdateUIRequired;
        }
        //--------------------------------------------------
        private void command_UpdateUIRequired(object sender, EventArgs e)
        {
            SyncSettingsFromCommand();
        }
        //--------------------------------------------------
        private void SyncSettingsFromCommand()
        {
            if (Command == null)
                return;
            CommandToolStripSyncHelper.SyncCommandToToolStripItem(Command, this);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The field is copied after base.OnClick, whose Click handlers may rebind the button;
            // the null check and the call then use the same command.
            var c = m_command;
            if (c == null)
                return;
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
            base.OnOwnerChanged(e);
            // Runs only once the button is placed on a tool strip; removal from one (Owner null)
            // changes nothing.
            if (Owner != null )
            {
                UpdateImage();
            }
        }
        //-------------------------------
        /// <summary>
        /// Update the image from the command if it is not empty and the item is already sited.
        /// </summary>
        private void UpdateImage()
        {
            if(Command==null)return;
            // Only commands implementing IIconProvider are re-synced here; the others are left as
            // they are.
            if( !(Command is IIconProvider) )return;
            command_UpdateUIRequired(this, EventArgs.Empty);
        }
        /// <summary>
        /// Update the display representation of this item when the command changes state.
        /// </summary>
        public void Update()
        {
            // Set before UpdateImage so that, when the button already has an owner,
            // UsePlaceholderImage reports false during the sync that follows.
            _bUpdateCalled = true;
            UpdateImage();
        }

        bool IDelayedCommandImageInitialize.UsePlaceholderImage()
        {
            // Example: a button on a strip whose Update has not run yet still reports true.
            return Owner == null || _bUpdateCalled == false;
        }

        #region SerializationOverridenProperties
        /// <summary>
        /// ReadOnly and Hidden keep these command-supplied values out of property grid editing and
        /// designer code.
        /// </summary>
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public override Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                // Any exception from the assertion or from assigning the image is swallowed, so
                // this setter never throws and the previous image stays in place.
                try
                {
                    TraceHelper.Assert(ImageTransparentColor == Color.Empty, false);
                    base.Image = value;
                }
                catch
                {
                }
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        Size PreferredImageSize
        {
            get
            {
                return this.GetImageScalingSize();
            }
        }

        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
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
        /// <summary>
        /// The override only forwards to the base; its attributes keep Enabled, which the command
        /// supplies, out of the designer.
        /// </summary>
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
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

        #endregion
    }
}
