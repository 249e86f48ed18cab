/*
 * Lets the user pick items from a list box. CanFinish follows whether anything is selected,
 * refreshed in the constructor, after Items is set and on every selection change, which also calls
 * FireChanged. Setting Items refills the list and, in single mode, preselects the first entry, so
 * a non-empty list can finish at once. A double click with a selection sets the parent wizard's
 * DialogResult to OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Page of <see cref="ChooseItemDialog"/>: a list of items to choose one (or, with
    /// <see cref="MultiSelect"/>, several) from. The question is shown as page description.
    /// Finishing needs a selection; a double click finishes.
    /// </summary>
    public class PageChooseItem : WizardPage
    {
        private readonly ListBox listBox;
        /// <summary>
        /// The list box gets a snapshot of this sequence when Items is set; later changes to the
        /// sequence show only after Items is set again.
        /// </summary>
        private IEnumerable m_items;

        public PageChooseItem()
        {
            listBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            listBox.SelectedIndexChanged += listBox_SelectedIndexChanged;
            listBox.DoubleClick += listBox_DoubleClick;
            Controls.Add(listBox);
            UpdateNavigation();
        }

        /// <summary>
        /// The items offered; shown with their ToString.
        /// </summary>
        public IEnumerable Items
        {
            get { return m_items; }
            set
            {
                m_items = value;
                listBox.BeginUpdate();
                try
                {
                    listBox.Items.Clear();
                    if (m_items != null)
                    {
                        foreach (var item in m_items)
                            listBox.Items.Add(item);
                    }
                    // MultiSelect must be set before Items to avoid this preselection; switching
                    // it afterwards does not refresh CanFinish.
                    if (!MultiSelect && listBox.Items.Count > 0)
                        listBox.SelectedIndex = 0;
                }
                finally
                {
                    listBox.EndUpdate();
                }
                UpdateNavigation();
            }
        }

        public bool MultiSelect
        {
            get { return listBox.SelectionMode == SelectionMode.MultiExtended; }
            set { listBox.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        public object SelectedItem
        {
            get { return listBox.SelectedItem; }
        }

        /// <summary>
        /// The selected items, in list order.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                var result = new List<object>();
                // Copied into a new list, so changing the returned list leaves the list box
                // selection untouched.
                foreach (var item in listBox.SelectedItems)
                    result.Add(item);
                return result;
            }
        }

        private void UpdateNavigation()
        {
            CanFinish = listBox.SelectedItems.Count > 0;
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateNavigation();
            FireChanged();
        }

        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            // A double click on empty space or outside a wizard does nothing.
            if (listBox.SelectedItems.Count == 0 || ParentWizard == null)
                return;
            ParentWizard.DialogResult = DialogResult.OK;
        }
    }
}
