/*
 * Wizard page for picking two aggregation structures to compare, with checkboxes for showing only
 * differences and marking changes, and an editable table caption. Both combo boxes share the list
 * from AlleStrukturen, which must be set before Struktur1 because that setter reads the first
 * box's DataSource. A change of either selection raises GenerateTableCaptionRequired so the host
 * can refill TableCaption. The show-all button only raises AlleAnzeigenRequested, leaving the
 * action to subscribers.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Aggregation.Physical;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Zuordnungsvergleich
{
    public partial class PageAskVergleich : WizardPage
    {
        public PageAskVergleich()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Clearing both events on dispose drops the page's references to its subscribers'
                // handlers.
                GenerateTableCaptionRequired = null;
                AlleAnzeigenRequested = null;
            }
            base.Dispose(disposing);
        }

        private void PageAskVergleich_Load(object sender, EventArgs e)
        {
        }

        public bool NurUnterschiedeAnzeigen
        {
            get { return cbNurUnterschiede.Checked; }
            set { cbNurUnterschiede.Checked = value; }
        }

        public bool VeraenderungenAusweisen
        {
            get { return cbVeraenderungen.Checked; }
            set { cbVeraenderungen.Checked = value; }
        }

        private IEnumerable<AggregationStructure> m_alleStrukturen;

        public bool AllowModifyStruktur1
        {
            get { return cbStruktur1.Enabled; }
            set { cbStruktur1.Enabled = value; }
        }

        public IEnumerable<AggregationStructure> AlleStrukturen
        {
            get { return m_alleStrukturen; }
            set
            {
                // The same sequence instance becomes the data source of both combo boxes.
                m_alleStrukturen = value;
                cbStruktur1.DataSource = m_alleStrukturen;
                cbStruktur2.DataSource = m_alleStrukturen;
            }
        }

        public AggregationStructure Struktur1
        {
            get { return cbStruktur1.SelectedItem as AggregationStructure; }
            set
            {
                // If the value is missing from the current list, only the first box gets a new
                // source, the Union of the old list and the value, while the second box keeps the
                // original list. Example: list A, B and value C gives A, B, C for the first box. A
                // non-null value with no DataSource set makes the cast yield null and Contains
                // throw.
                IEnumerable<AggregationStructure> oldstructs = (IEnumerable<AggregationStructure>)cbStruktur1.DataSource;
                if (value != null && !oldstructs.Contains(value))
                    cbStruktur1.DataSource = oldstructs.Union(new AggregationStructure[] { value });
                cbStruktur1.SelectedItem = value;
            }
        }

        public AggregationStructure Struktur2
        {
            get { return cbStruktur2.SelectedItem as AggregationStructure; }
            set { cbStruktur2.SelectedItem = value; }
        }

        public event EventHandler GenerateTableCaptionRequired;


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TableCaption
        {
            get { return textBoxTableCaption.Text; }
            set { textBoxTableCaption.Text = value; }
        }

        private void RaiseGenerateTableCaptionRequired()
        {
            // With no subscribers, raising does nothing.
            if (GenerateTableCaptionRequired == null) return;
            GenerateTableCaptionRequired(this, EventArgs.Empty);
        }

        private void cbStruktur1_SelectedItemChanged(object sender, EventArgs e)
        {
            RaiseGenerateTableCaptionRequired();
        }


        private void cbStruktur2_SelectedItemChanged(object sender, EventArgs e)
        {
            RaiseGenerateTableCaptionRequired();
        }

        public event EventHandler AlleAnzeigenRequested;

        private void btnAlleAnzeigen_Click(object sender, EventArgs e)
        {
            // A click does nothing when nobody has subscribed.
            if (AlleAnzeigenRequested != null)
                AlleAnzeigenRequested(this, EventArgs.Empty);
        }
    }
}
