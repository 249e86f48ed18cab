/*
 * Lets the user pick one classification mode from a list built from the fields of the GenModes
 * enum. HideGenMode and the GenMode setter only record their values until OnLoad fills the list
 * and selects the recorded mode. After the dialog closes, GenMode reads the chosen entry, so modes
 * hidden after loading still appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// Dialog für die Auswahl der Klassifizierungsart. Mit HideGenMode ausgeblendete Arten
    /// werden nicht angeboten.
    /// </summary>
    public class DlgAskGenMode : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelGenMode;
        private System.Windows.Forms.ListBox listBoxGenModes;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Abbrechen;

        private readonly List<GenModes> m_hidden = new List<GenModes>();
        /// <summary>
        /// Requested mode: it is selected once the list exists and returned while no entry is
        /// selected.
        /// </summary>
        private GenModes m_genMode = GenModes.None;

        private class GenModeEntry
        {
            public GenModes Mode;
            public string Text;
            /// <summary>
            /// The list box displays ToString, so each entry shows its description text.
            /// </summary>
            public override string ToString() { return Text; }
        }

        public DlgAskGenMode()
        {
            InitializeComponent();
            Icon = BriveVik.Common.AppHelper.ApplicationIcon.Icon;
        }

        public void HideGenMode(GenModes mode)
        {
            if (!m_hidden.Contains(mode))
                m_hidden.Add(mode);
        }

        public GenModes GenMode
        {
            get
            {
                GenModeEntry e = listBoxGenModes.SelectedItem as GenModeEntry;
                return e != null ? e.Mode : m_genMode;
            }
            set
            {
                m_genMode = value;
                // Before OnLoad the list is empty, so nothing is selected yet; FillList repeats
                // this selection.
                SelectGenMode();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            FillList();
            base.OnLoad(e);
        }

        private void FillList()
        {
            listBoxGenModes.Items.Clear();
            List<GenModes> done = new List<GenModes>();
            foreach (FieldInfo fi in typeof(GenModes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                GenModes mode = (GenModes)fi.GetValue(null);
                // Skips negative values, fields that share a value with an earlier field, and
                // hidden modes.
                if ((int)mode < 0 || done.Contains(mode) || m_hidden.Contains(mode))
                    continue;
                DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                // A field without a Description attribute is never offered.
                if (da == null)
                    continue;
                done.Add(mode);
                listBoxGenModes.Items.Add(new GenModeEntry { Mode = mode, Text = da.Description });
            }
            SelectGenMode();
        }

        private void SelectGenMode()
        {
            foreach (GenModeEntry e in listBoxGenModes.Items)
            {
                if (e.Mode == m_genMode)
                {
                    listBoxGenModes.SelectedItem = e;
                    return;
                }
            }
            // If the requested mode has no entry, for example because it was hidden, the first
            // entry is selected instead.
            if (listBoxGenModes.Items.Count > 0)
                listBoxGenModes.SelectedIndex = 0;
        }

        /// <summary>
        /// A double click on a selected entry sets DialogResult to OK, which closes the modal
        /// dialog just as the OK button does.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelGenMode = new System.Windows.Forms.Label();
            this.listBoxGenModes = new System.Windows.Forms.ListBox();
            this.OK = new System.Windows.Forms.Button();
            this.Abbrechen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelGenMode
            // 
            this.labelGenMode.AutoSize = true;
            this.labelGenMode.Location = new System.Drawing.Point(12, 12);
            this.labelGenMode.Text = "Klassifizierungsart:";
            // 
            // listBoxGenModes
            // 
            this.listBoxGenModes.Location = new System.Drawing.Point(12, 32);
            this.listBoxGenModes.Size = new System.Drawing.Size(330, 160);
            this.listBoxGenModes.DoubleClick += (s, e) => { if (listBoxGenModes.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            // 
            // OK
            // 
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(186, 205);
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.Text = "OK";
            // 
            // Abbrechen
            // 
            this.Abbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Abbrechen.Location = new System.Drawing.Point(267, 205);
            this.Abbrechen.Size = new System.Drawing.Size(75, 23);
            this.Abbrechen.Text = "Abbrechen";
            // 
            // DlgAskGenMode
            // 
            this.AcceptButton = this.OK;
            this.CancelButton = this.Abbrechen;
            this.ClientSize = new System.Drawing.Size(354, 240);
            this.Controls.Add(this.labelGenMode);
            this.Controls.Add(this.listBoxGenModes);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Abbrechen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Klassifizierungsart";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
