using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Schema;
using BriveVik.Classify.UI.EditCtrlCommands;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Graphics;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    /// <summary>
    /// Base class for all <see cref="StetigeFarbKlassifizierung"/> commands.
    /// </summary>
    internal class StetigeFarbKlassifizierungCommand : BriveVik.Common.CommandSupport.Command    {

        /// <summary>
        /// Constructs the command and assigns it to the given <see cref="EditCtrl"/>.
        /// </summary>
        /// <param name="editCtrl">The <see cref="EditCtrl"/> for this class to access.</param>
        public StetigeFarbKlassifizierungCommand(StetigeFarbKlassifizierung editCtrl)
        {
            // The control is stored before the resource lookups, so a failing lookup in the try
            // below still leaves a usable command.
            EditCtrl = editCtrl;
            Click += new System.EventHandler(_DoCommand);
            Enabled = true;

            // Text, name and image come from virtual properties of the derived class; any
            // exception there is swallowed so the toolbar still builds.
            try
            {
                Text = CommandText;
                Name = CommandName;
                Image = CommandImage;
            }
            catch { }
        }

        /// <summary>
        /// Constructs the class and puts it into the given <see cref="ToolStrip"/>.
        /// </summary>
        /// <remarks>Aus den Docs ergibt sich, dass man Button der MainStrip hinzufügen soll. DropDownItems sind für das Entwicklerlayout.</remarks>
        /// <param name="c">The component container to add this object to.</param>
        public StetigeFarbKlassifizierungCommand(IContainer c)
        {
            // This constructor leaves EditCtrl null, so the command stays disabled until EditCtrl
            // or UserControl is set.
            Click += new System.EventHandler(_DoCommand);
            Enabled = true;
            try
            {
                Text = CommandText;
                Name = CommandName;
                Image = CommandImage;
            }
            catch { }
            // A null container is allowed; the command is then simply not registered for design
            // time.
            if (c != null)
            {
                //We must add this command to design time container.
                c.Add(this);
            }
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        /// <param name="disposing">Where the dispose call comes from.</param>
        protected override void Dispose(bool disposing)
        {
            // Clearing EditCtrl also runs OnEditCtrlChanged in derived classes during disposal.
            EditCtrl = null;
            Image = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the default display text for this command.
        /// </summary>
        protected virtual String CommandText { get { return String.Empty; } }

        /// <summary>
        /// Gets the command's internal identification name.
        /// </summary>
        protected virtual String CommandName { get { return GetType().ToString(); } }

        /// <summary>
        /// Gets the command's default image
        /// </summary>
        protected virtual Image CommandImage { get { return null; } }

        /// <summary>
        /// Gets/sets the text of this button.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new String Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Gets/sets the tool tip text of this button.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new String ToolTipText
        {
            get { return base.ToolTipText; }
            set { base.ToolTipText = value; }
        }

        /// <summary>
        /// Gets/sets the 'checked' state of this button.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new CheckState CheckState
        {
            get { return base.CheckState; }
            set { base.CheckState = value; }
        }

        /// <summary>
        /// Returns the current visible status of this button.
        /// </summary>
        [Localizable(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Gets/sets the image for the displayed button.<p/>
        /// Note that the same icon can be assigned to several classes.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }

        /// <summary>
        /// Gets/sets the transparent color for the displayed button's image.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ImageTransparentColor
        {
            get { return base.ImageTransparentColor; }
            set { base.ImageTransparentColor = value; }
        }

        /// <summary>
        /// Gets/sets a value indicating whether to check/uncheck the state on clicking the button.
        /// </summary>
        [ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool CheckOnClick
        {
            get { return base.CheckOnClick; }
            set { base.CheckOnClick = value; }
        }

        /// <summary>
        /// Gets the <see cref="Klassifizierung"/> of the assigned <see cref="EditCtrl"/>.
        /// </summary>
        protected Klassifizierung Klassifizierung
        {
            get { return EditCtrl.Klassifizierung; }
        }

        /// <summary>
        /// Executes the command. Is called when the command button is clicked.
        /// </summary>
        protected virtual void DoCommand() { }

        private void _DoCommand(object sender, EventArgs e)
        {
            // Clicks are ignored while no control is assigned or the derived class refuses to run.
            if (EditCtrl != null && CanDoCommand())
            {
                DoCommand();
            }
        }

        /// <summary>
        /// Is called when the assigned <see cref="EditCtrl"/> changes.
        /// </summary>
        protected virtual void OnEditCtrlChanged() { }
        
        /// <summary>
        /// Gets/sets the <see cref="EditCtrl"/> that is assigned to this command.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public StetigeFarbKlassifizierung EditCtrl
        {
            get { return m_editCtrl; }
            set 
            { 
                // The field is set before the notification, so OnEditCtrlChanged already sees the
                // new control.
                m_editCtrl = value; 
                OnEditCtrlChanged(); 
            }
        }
        private StetigeFarbKlassifizierung m_editCtrl = null;
        private UserControl m_designerUserControl = null;

        /// <summary>
        /// Gets/sets the <see cref="UserControl"/> that is assigned to this command.
        /// </summary>
        public UserControl UserControl
        {
            get 
            {
                // At design time the host passes plain UserControls, which are kept apart from
                // EditCtrl.
                if (DesignMode)
                {
                    return m_designerUserControl;
                }
                return EditCtrl;
            }
            set 
            { 
                if (DesignMode)
                {
                    m_designerUserControl = value;
                    return;
                }
                // Outside design mode only a StetigeFarbKlassifizierung or null is accepted; null
                // clears EditCtrl.
                if (value != null && !(value is StetigeFarbKlassifizierung) && !DesignMode) //Special handling for Design Mode which does not use EditCtrl objects, but Usercontrols only.
                {
                    throw new ArgumentException("UserControl muss eine EditCtrl sein. Vorgefundener Typ:" + value.GetType().ToString());
                }
                EditCtrl = value as StetigeFarbKlassifizierung; 
            }
        }

        /// <summary>
        /// When overridden in derived classes: Lets a derived command object determine whether or not it is possible to execute.
        /// </summary>
        /// <returns>True if the command can execute, otherwise False.</returns>
        protected virtual bool CanDoCommand()
        {
            return true;
        }

        /// <summary>
        /// Gets/sets a value indicating whether the command button is enabled or disabled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override bool Enabled
        {
            get
            {
                // The designer must see the stored flag, since no control or data exists there.
                if (DesignMode)
                {
                    return base.Enabled;
                }
                // Each check guards a dereference that the commands make later, so disabled means
                // a click would fail.
                if (EditCtrl == null) return false;
                if (EditCtrl.Klassifizierung == null) return false;
                if (EditCtrl.Daten == null) return false;
                if (!CanDoCommand()) return false;
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Lets derived commands update the display of the <see cref="EditCtrl"/> after changes.
        /// </summary>
        protected virtual void ApplyChangesToEditCtrl()
        {
            if (EditCtrl == null) return;
        }

        /// <summary>
        /// Creates a <see cref="EditCtrl"/> that is configured to our preferences.
        /// </summary>
        /// <returns>The new wrapping control to use.</returns>
        protected EditCtrl GetWrappingControl()
        {
            // The temporary editor gets a copy of the classification, so the wrapped commands
            // never change the live one directly.
            EditCtrl editCtrl = new EditCtrl();
            Klassifizierung klassifizierung = new Klassifizierung();
            Klassifizierung.CopyInto(Klassifizierung, klassifizierung);
            // The copy is rebuilt as 50 equally spaced classes over the current data, so the
            // gradient can be treated as discrete colours.
            klassifizierung.GenAequidistant(50, EditCtrl.Daten);
            // Colours are applied after regeneration because GenAequidistant replaces the classes
            // that carry them.
            klassifizierung.ApplyColors(Klassifizierung.Farbverlauf);

            editCtrl.Klassifizierung = klassifizierung;
            editCtrl.Description = EditCtrl.Description;
            editCtrl.Daten = EditCtrl.Daten;
            return editCtrl;
        }

        /// <summary>
        /// Takes the settings of the given wrapping control over into the <see cref="EditCtrl"/>.
        /// </summary>
        /// <param name="editCtrl">The control wrapping our data.</param>
        protected void ApplyFromEditCtrl(EditCtrl editCtrl)
        {
            // The result is built on a copy of the live classification and assigned at the end, so
            // the control sees one change.
            Klassifizierung klassifizierung = new Klassifizierung();
            Klassifizierung.CopyInto(EditCtrl.Klassifizierung, klassifizierung);
            Klassifizierung klassifizierungEC = editCtrl.Klassifizierung;
            klassifizierung.ForceMin = klassifizierungEC.ForceMin;
            klassifizierung.ForcedMax = klassifizierungEC.ForcedMax;
            // A changed classless bound in the editor is carried over as a forced bound,
            // overriding the forced value copied just before.
            if (klassifizierung.KlassenlosMin != klassifizierungEC.KlassenlosMin)
                klassifizierung.ForceMin = (IComparable)klassifizierungEC.KlassenlosMin;
            if (klassifizierung.KlassenlosMax != klassifizierungEC.KlassenlosMax)
                klassifizierung.ForcedMax = (IComparable)klassifizierungEC.KlassenlosMax;
            // Explicit colours are dropped first, so the gradient from the editor applies to every
            // class.
            klassifizierung.RemoveExplicitColors();
            klassifizierung.ApplyColors(klassifizierungEC.Farbverlauf);
            EditCtrl.Klassifizierung = klassifizierung;
            // The gradient midpoint slider is reset to its middle after the colours are replaced.
            EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
        }

    }
}
