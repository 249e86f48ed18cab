/*
 * A ToolStripSplitButton bound to a Command. Only a click on the button part calls BeginExecute;
 * the arrow part does not. Attaching a command only subscribes to UpdateUIRequired. Settings are
 * copied from the command when that event fires, when the item gets an owner, or when Update runs.
 * The displayed Text always comes from ButtonText, and attempts to set Text are discarded.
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
    /// Derived split button that can refer to a Command object.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ToolStripMenuItemDesigner, System.Design")]
    public class CommandBoundToolStripSplitButton
        : ToolStripSplitButton
        , ICommandBoundItem
        , ICommandBoundToolstripItem
        , IDelayedCommandImageInitialize
        , IUpdateableToolStripItem
    {
        // associated Command
        private Command m_command;
        /// <summary>
        /// Becomes true on the first Update and is never reset; UsePlaceholderImage reads it.
        /// </summary>
        private bool _bUpdateCalled;
        /// <summary>
        /// Holds the text returned by both ButtonText and Text; it is null until ButtonText is set.
        /// </summary>
        private string m_buttonText;

        /// <summary>
        /// Creates a new, unbound instance with no command default image.
        /// </summary>
        public CommandBoundToolStripSplitButton()
        {
            Init();
        }
        /// <summary>
        /// Creates a new, bound instance with specified command default image.
        /// </summary>
        /// <param name="c"></param>
        public CommandBoundToolStripSplitButton( Command c )
        {
            // This constructor accepts a null c. It never reads c.Enabled, so after Init the item
            // stays disabled until something else enables it.
            Command = c;
            Init();
        }
        protected override void Dispose(bool disposing)
        {
            // Runs on both dispose paths. It unsubscribes from the command and disables the item.
            Command = null;
            base.Dispose(disposing);
        }

        private void Init()
        {
            Enabled = false;
        }
        /// <summary>
        /// Associated Command
        /// </summary>
        public Command Command
        {
            get
            {
                return m_command;
            }
            set
            {
                DetachCommand();
                m_command = value;
                AttachCommand();
                if (m_command == null)
                    Enabled = false;
            }
        }
        //--------------------------------------------------------
        private void AttachCommand()
        {
            if (m_command == null)
                return;
            // No sync here, unlike the other bound items. A newly assigned command shows up only
            // after the event, an owner change or Update.
            m_command.UpdateUIRequired += command_UpdateUIRequired;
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

        protected override void OnButtonClick(EventArgs e)
        {
            // OnButtonClick fires only for the main button area. Reading the field once keeps the
            // check and the call on the same command.
            base.OnButtonClick(e);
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
        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            // Having an owner is the first point where this item copies the command's settings
            // without an explicit Update.
            if (Owner != null)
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
            // The flag is set before syncing, so UsePlaceholderImage already returns false during
            // this sync if the item is sited.
            _bUpdateCalled = true;
            SyncSettingsFromCommand();
        }

        bool IDelayedCommandImageInitialize.UsePlaceholderImage()
        {
            // True until the item is both sited and updated.
            return Owner == null || _bUpdateCalled == false;
        }

        //-------------------------------
        [Localizable(true)]
        public string ButtonText
        {
            get
            {
                return m_buttonText;
            }
            set
            {
                m_buttonText = value;
            }
        }
        #region SerializationOverridenProperties

        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                // Text = "Open" is ignored, so Text keeps returning ButtonText, or null if
                // ButtonText was never set; base.Text is never assigned through this property.
                return ButtonText;
            }
            set
            {
                //ignore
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
                // Exceptions from the base setter are discarded, and the previous image may
                // remain. There is no transparency assertion here.
                try
                {
                    base.Image = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Declared without override, so the attributes apply only through this type.
        /// </summary>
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
        /// Overridden only for the designer attributes.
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
        /// <summary>
        /// Hides Tag only to keep it out of designer-generated code.
        /// </summary>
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

        #endregion
    }
}
