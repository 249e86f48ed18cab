/*
 * Shows matching results as a wizard dialog with a single MatchViewPage. Every public property
 * except Layer reads and writes the page's own state directly, so the dialog holds no copy of it.
 * Layer keeps its value locally and also sets the page's structure.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Maps.Providers;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Common.UI
{
    public class MatchViewDialog : BriveVik.Common.Controls.Wizard.WizardDialog
    {
        #region Designer generated code

        private IContainer components;

        #endregion

        /// <summary>
        /// Created when the field is initialised, before the constructor body runs, so the
        /// forwarding properties can be used as soon as the dialog exists.
        /// </summary>
        private MatchViewPage m_MatchView = new MatchViewPage();

        public MatchViewDialog()
        {
            InitializeComponent();

            CaptionXamlImageDefinition = Properties.Resources.ZuordnungsergebnisXaml;

            // This is the only page added, so the wizard holds exactly one page.
            Pages.Add(m_MatchView);
        }

        /// <summary>
        /// Setting Layer later replaces whatever was assigned here.
        /// </summary>
        public IGeographicStructure Struktur
        {
            get { return m_MatchView.Struktur; }
            set { m_MatchView.Struktur = value; }
        }

        /// <summary>
        /// The layer whose areas are matched; its logical layer is the structure the page uses.
        /// </summary>
        public BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer Layer
        {
            get { return m_layer; }
            set
            {
                m_layer = value;
                // A null layer, or a logical layer that does not implement IGeographicStructure,
                // gives a null Struktur through the "as" cast. The layer itself is still stored.
                Struktur = value?.LogicalLayer as IGeographicStructure;
            }
        }

        /// <summary>
        /// Only the dialog holds this value; the page sees just the derived structure.
        /// </summary>
        private BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer m_layer;

        public IDataSource Table
        {
            get { return m_MatchView.Table; }
            set { m_MatchView.Table = value; }
        }

        public String ColumnName
        {
            get { return m_MatchView.Column; }
            set { m_MatchView.Column = value; }
        }

        public Boolean VisibleAreasOnly
        {
            get { return m_MatchView.VisibleAreasOnly; }
            set { m_MatchView.VisibleAreasOnly = value; }
        }

        public Boolean MatchDBNullKeys
        {
            get { return m_MatchView.MatchDBNullKeys; }
            set { m_MatchView.MatchDBNullKeys = value; }
        }

        /// <summary>
        /// With this attribute, the designer skips serialising the property while it is null.
        /// </summary>
        [DefaultValue((String)null)]
        public IMatchCalculator MatchCalculator
        {
            get { return m_MatchView.MatchCalculator; }
            set { m_MatchView.MatchCalculator = value; }
        }

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, and only if any were
            // created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MatchViewDialog));
            SuspendLayout();
            // 
            // MatchViewDialog
            // 
            resources.ApplyResources(this, "$this");
            Name = "MatchViewDialog";
            UsePageCaptionAsTitle = true;
            WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.WizardBS400;
            ResumeLayout(false);
        }
        #endregion
    }
}
