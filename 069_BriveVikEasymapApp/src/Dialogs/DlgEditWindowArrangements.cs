/*
 * Lets the user rename or remove entries of a list of window arrangements handed in through
 * Configurations. The list box holds the entries themselves, shown by their Caption. Each button
 * works on the selected entry and changes it, or the given list, at once, so closing the dialog
 * has nothing to apply or undo. Every change refills the list box through FillList, which also
 * enables the buttons only while an entry is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc.Docking;

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// Fenster > Anordnungen verwalten: lists the document's saved window arrangements; the chosen one is renamed or
    /// removed at once.
    /// </summary>
    public partial class DlgEditWindowArrangements : Form
    {
        /// <summary>
        /// The caller's own list: a removal here takes the entry out of that list.
        /// </summary>
        private IList<DockingConfigEntry> m_configurations;

        public DlgEditWindowArrangements()
        {
            InitializeComponent();
            Text = Dialogs_Resources.EditWindowArrangements;
        }

        /// <summary>
        /// The arrangements edited (the document's DockingConfigManager.Configurations).
        /// </summary>
        public IList<DockingConfigEntry> Configurations
        {
            get { return m_configurations; }
            set
            {
                m_configurations = value;
                // A null list leaves the box empty and both buttons disabled.
                FillList();
            }
        }

        private DockingConfigEntry SelectedEntry => lstArrangements.SelectedItem as DockingConfigEntry;

        private void FillList()
        {
            lstArrangements.Items.Clear();
            if (m_configurations != null)
            {
                foreach (DockingConfigEntry config in m_configurations)
                    lstArrangements.Items.Add(config);
            }
            // Clearing the items also drops the selection, so after a refill both buttons stay off
            // until an entry is picked again.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            btnRename.Enabled = btnRemove.Enabled = SelectedEntry != null;
        }

        private void lstArrangements_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            DockingConfigEntry config = SelectedEntry;
            if (config == null)
                return;
            // An empty or null answer leaves the caption as it was.
            string name = BriveVik.Common.Controls.Wizard.Special.InputBoxDialog.Prompt(this, Text, "Neuer Name:", config.Caption);
            if (string.IsNullOrEmpty(name))
                return;
            config.Caption = name;
            // The list box does not re-read the caption of an item it already holds, so the list
            // is refilled to show the new name. The order is unchanged, so the old index selects
            // the same entry again.
            int index = lstArrangements.SelectedIndex;
            FillList();
            lstArrangements.SelectedIndex = index;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            DockingConfigEntry config = SelectedEntry;
            if (config == null)
                return;
            m_configurations.Remove(config);
            // The entry is disposed only after it has left the list, so the list never holds a
            // disposed entry.
            config.Dispose();
            FillList();
        }
    }
}
