/*
 * Base class for toolstrip commands that act on an EditCtrl. Constructors hook Click to _DoCommand
 * and fill Text, Name and Image from virtual properties that subclasses override. A click runs
 * DoCommand only when an EditCtrl is set and CanDoCommand agrees, after calling BeforeExecCommand
 * on the control. Enabled combines the control, classification and data checks with CanDoCommand.
 * Subclasses call ApplyChangesToEditCtrl after editing to refresh the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    [ToolboxBitmap( typeof(CmdKlasseTeilen),"Resources.EditCtrlCommand.png")]
    public class EditCtrlCommand : Command
    {
        private EditCtrl m_editCtrl;

        public EditCtrlCommand( EditCtrl editCtrl) 
        {
            this.EditCtrl = editCtrl;
            Click += _DoCommand;

            Enabled = true;
            try
            {
                // These virtual properties run before the derived constructor body and, in the
                // container constructor, with no EditCtrl set. Any exception is swallowed, so the
                // defaults stay in place.
                Text = CommandText;
                Name = CommandName;
                Image = CommandImage;


            }
            catch { }
        }

        public EditCtrlCommand( IContainer c) 
        {
            Click += _DoCommand;
            Enabled = true;
            try
            {
                Text = CommandText;
                Name = CommandName;
                Image = CommandImage;
            }
            catch { }
            // Adding the command to the container ties its disposal to the container's.
            if( c != null)
                c.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Assigning null goes through the property setter, so OnEditCtrlChanged also runs
            // during disposal.
            this.EditCtrl = null;
            Image = null;
            base.Dispose(disposing);
        }

        protected virtual string CommandText
        {
            get { return string.Empty; }
        }

        protected virtual string CommandName
        {
            // The default name is the full type name of the concrete command.
            get { return GetType().ToString(); }
        }

        protected virtual Image CommandImage
        {
            get { return null; }
        }

        #region Properties

        /// <summary>
        /// These members hide the base members only to stop designer serialization and make them
        /// read-only in the property grid, because their values come from the command overrides.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), ReadOnly( true)] 
        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public new string ToolTipText
        {
            get { return base.ToolTipText; }
            set { base.ToolTipText = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public new CheckState CheckState
        {
            get { return base.CheckState; }
            set { base.CheckState = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true), Localizable(false)]
        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public new Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public new Color ImageTransparentColor
        {
            get { return base.ImageTransparentColor; }
            set { base.ImageTransparentColor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public new bool CheckOnClick
        {
            get { return base.CheckOnClick; }
            set { base.CheckOnClick = value; }
        }


        #endregion

        protected virtual void DoCommand()
        { }

        void _DoCommand(object sender, EventArgs e)
        {
            // The check is repeated here because the click handler does not rely on Enabled.
            if (EditCtrl != null
                && CanDoCommand()
                )
            {

                EditCtrl.BeforeExecCommand();
                DoCommand();

            }
        }

        protected virtual void OnEditCtrlChanged()
        {
           
        }


        [Browsable( false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
        public EditCtrl EditCtrl
        {
            get { return m_editCtrl; }
            set
            {
                // OnEditCtrlChanged runs on every assignment, including null.
                m_editCtrl = value;
                OnEditCtrlChanged();
            }
        }

        private UserControl m_designerUserControl;
        /// <summary>
        /// magic property
        /// if value is assigned to an object of class EditCtrl 
        /// then value will be assigned to EditCtrl directly (and not to the property UserControl)
        /// </summary>
        public UserControl UserControl
        {
            // At design time the UserControl is stored in a separate field. At runtime the
            // property maps onto EditCtrl, and anything other than an EditCtrl or null throws an
            // ArgumentException.
            get
            {
                if (DesignMode)
                    return m_designerUserControl;

                return EditCtrl;
            }
            set
            {
                if (DesignMode)
                {
                    m_designerUserControl = value;
                    return;
                }

                if (value != null
                    && !(value is BriveVik.Classify.EditCtrl)
                    && !DesignMode)
                {
                    throw new ArgumentException("UserControl muss eine EditCtrl sein. Vorgefundener Typ:" + value.GetType().ToString());
                }

                EditCtrl = value as BriveVik.Classify.EditCtrl;
            }
        }


        protected IEnumerable<Werteklasse> SelektierteKlassen
        {
            get
            {
                // Without a control an empty array is returned, so callers can enumerate and call
                // Count() without a null check.
                if (EditCtrl != null)
                    return EditCtrl.SelektierteKlassen;

                return new Werteklasse[ 0];
            }
        }

        #region Enabled
        protected virtual bool CanDoCommand()
        {
            return true;
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override bool Enabled
        {
            get
            {
                // At design time only the stored flag is reported, because no control or data
                // exists yet.
                if( DesignMode)
                    return base.Enabled;

                if( EditCtrl == null)
                    return false;
                if( EditCtrl.Klassifizierung == null)
                    return false;
                if( EditCtrl.Daten == null)
                    return false;

                if (!CanDoCommand())
                    return false;

                return base.Enabled;
            }
            // The setter stores only the base flag. The getter can still return false whenever its
            // own checks fail.
            set
            {
                base.Enabled = value;
            }
        }
        #endregion

        protected virtual void ApplyChangesToEditCtrl()
        {
            // Subclasses extend this step, for example to update the distribution display after
            // deleting classes.
            if (EditCtrl == null)
                return;
            EditCtrl.RefreshFromKlassifizierung();
        }
    }
}
