/*
 * A wizard page that lists, for each from-value, how many distinct target values it maps to and
 * which ones. It uses a ReferenceMatchStatistik instance only as the calculator; that instance is
 * never added to Controls, so its own label is not shown. Each property setter forwards the value
 * to it and then rebuilds the grid. The two toolbar buttons act as a radio pair that chooses
 * between all rows and only the ambiguous ones.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.List;
using BriveVik.Data.Aggregation;

namespace BriveVik.Data.Matching
{
    public partial class ReferenceMatchStatistikDetails : BriveVik.Common.Controls.Wizard.WizardPage
    {
        public ReferenceMatchStatistikDetails()
        {
            InitializeComponent();
            dataGridView1.DefaultDataError();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITypedList List
        {
            get { return m_refMatchStatistik.List; }
            set
            {
                m_refMatchStatistik.List = value;
                UpdateList();
            }
        }
        /// <summary>
        /// Spalte deren Werte definitiv matchen müssen
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FromColumn
        {
            get { return m_refMatchStatistik.FromColumn; }
            set
            {
                m_refMatchStatistik.FromColumn = value;
                UpdateList();
            }
        }

        /// <summary>
        /// Spalte in der vermutlich eine einzelner Wert existiert gegen den der FromColumn-Wert verglichen wird. Er wird als bekannt vorausgesetzt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToColumn
        {
            get { return m_refMatchStatistik.ToColumn; }
            set
            {
                m_refMatchStatistik.ToColumn = value;
                UpdateList();
            }
        }

        private void UpdateList()
        {
            DataTable dt = new DataTable();
            // The columns are captioned from localized texts before the scan runs. When the scan
            // returns null, the method returns early and the grid keeps the table it showed
            // before.
            var colMat = dt.Columns.Add(localizedTextBausteinnummer.Value);
            var colAnz = dt.Columns.Add(localizedTextAnzahlZuordnungen.Value);
            var colZu = dt.Columns.Add(localizedTextZugeordnetZu.Value);
            var result = m_refMatchStatistik.CalMatchResult();
            if (result == null) return;
            var separatedList = new SeparatedList();
            foreach (var fromValue in result.fromValues)
            {
                var zuordn = result.alleZuordnungen[fromValue];
                // Distinct is needed because the target list can repeat a value that differs from
                // the first target.
                int nCountZuordnungen = zuordn.Distinct().Count();
                // With the matched filter checked, which the designer sets as the default, only
                // keys with two or more distinct targets are listed. For example, rows A→1, A→2,
                // B→1 give only A, with count 2; with all records shown, B also appears, with
                // count 1.
                if (!tbtnFilterMatchedRecords.Checked || nCountZuordnungen > 1)
                {
                    dt.Rows.Add(new object[] { fromValue , nCountZuordnungen , separatedList.Calc(zuordn.Distinct()) });
                }
            }
            dataGridView1.DataSource = dt;
        }

        int m_nUpdating;

        /// <summary>
        /// Radio-Button einstellen, wird nach click-Event aufgerufen
        /// so dass jeweils der andere Radio-Button aus ist
        ///
        /// Click-Event in InitializeComponent
        /// </summary>
        /// <param name="sender">tbtnFilterMatchedRecords oder tbtnFilterAlleRecords</param>
        private void SyncRadios(ToolStripButton sender)
        {
            // While this counter is positive, both click handlers return at once. Because
            // CheckOnClick toggles a button before Click fires, forcing the sender back to checked
            // means a second click on the active button does not leave both buttons off.
            m_nUpdating++;
            var mgr = new[] { tbtnFilterAlleRecords, tbtnFilterMatchedRecords };
            try
            {
                foreach (var b in mgr)
                    b.Checked = b == sender;
            }
            finally
            {
                m_nUpdating--;
            }
        }

        private void tbtnFilterAlleRecords_Click(object sender, EventArgs e)
        {
            if (m_nUpdating > 0) return;
            SyncRadios(sender as ToolStripButton);
            UpdateList();
        }

        private void tbtnFilterMatchedRecords_Click(object sender, EventArgs e)
        {
            if (m_nUpdating > 0) return;
            SyncRadios(sender as ToolStripButton);
            UpdateList();
        }
    }
}
