/*
 * Shows AvailableItems in a check-box list view, grouped by category, and rebuilds the whole list
 * each time AvailableItems is assigned. A check change on an enabled entry is written straight to
 * Entry.Checked, so the entries themselves carry the result. SelectedItems reads the check state
 * of the list items. m_Filling stops the check handler from acting while Fill rebuilds the items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    /// <summary>
    /// Page of DlgToolbarAnpassen: the available entries grouped by category, each with a check
    /// box for "shown on the toolbar". Entries that are not enabled cannot be changed.
    /// </summary>
    public class PageToolbarAnpassen : WizardPage
    {
        private readonly ListView m_List;
        private readonly ImageList m_Images;
        /// <summary>
        /// Starts as an empty array, so Fill and SelectedItems never see null.
        /// </summary>
        private Entry[] m_AvailableItems = new Entry[0];
        private bool m_Filling;

        public PageToolbarAnpassen()
        {
            Caption = "Symbolleiste anpassen";
            Description = "Wählen Sie die Befehle, die in der Symbolleiste angezeigt werden.";

            m_Images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            m_List = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                CheckBoxes = true,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.None,
                ShowGroups = true,
                SmallImageList = m_Images
            };
            m_List.Columns.Add(string.Empty);
            // The one header-less column follows the client width minus 4, with a minimum of 50: a
            // width of 300 gives 296, and a width of 40 gives 50.
            m_List.Resize += (s, e) => m_List.Columns[0].Width = Math.Max(50, m_List.ClientSize.Width - 4);
            m_List.ItemCheck += List_ItemCheck;
            Controls.Add(m_List);
        }

        /// <summary>
        /// The entries offered, in the order shown within their categories; Checked gives the
        /// initial state.
        /// </summary>
        public Entry[] AvailableItems
        {
            get { return m_AvailableItems; }
            set
            {
                // Null becomes an empty array, which empties the list.
                m_AvailableItems = value ?? new Entry[0];
                Fill();
            }
        }

        /// <summary>
        /// The entries checked now.
        /// </summary>
        public IEnumerable<Entry> SelectedItems
        {
            get
            {
                foreach (ListViewItem item in m_List.Items)
                {
                    if (item.Checked)
                    {
                        // Tag holds the Entry that Fill attached to the item.
                        yield return (Entry)item.Tag;
                    }
                }
            }
        }

        private void Fill()
        {
            // Makes List_ItemCheck ignore any check events raised while the items are rebuilt.
            m_Filling = true;
            m_List.BeginUpdate();
            try
            {
                m_List.Items.Clear();
                m_List.Groups.Clear();
                // Images are cleared together with the items because each ImageIndex is a position
                // in this list.
                m_Images.Images.Clear();
                // Groups are keyed by category and added in order of first appearance; a null
                // category maps to the empty string, so all entries without a category share one
                // group.
                var groups = new Dictionary<string, ListViewGroup>();
                // Every icon is requested at the image list's size against the list's background
                // colour.
                var args = new IconProviderArgs(m_Images.ImageSize.FromGDI(), m_List.BackColor.FromGDI(), WinformsFactory.Default);
                foreach (Entry entry in m_AvailableItems)
                {
                    string category = entry.Category ?? string.Empty;
                    ListViewGroup group;
                    if (!groups.TryGetValue(category, out group))
                    {
                        group = new ListViewGroup(category, category);
                        groups.Add(category, group);
                        m_List.Groups.Add(group);
                    }
                    var item = new ListViewItem(entry.Caption, group) { Tag = entry, Checked = entry.Checked };
                    if (!entry.Enabled)
                    {
                        item.ForeColor = SystemColors.GrayText;
                    }
                    // An entry without a provider or without an icon gets no image; otherwise
                    // ImageIndex points at the image just added.
                    Image image = entry.IconProvider?.GetIcon(args)?.ToGDI();
                    if (image != null)
                    {
                        m_Images.Images.Add(image);
                        item.ImageIndex = m_Images.Images.Count - 1;
                    }
                    m_List.Items.Add(item);
                }
            }
            finally
            {
                m_List.EndUpdate();
                m_Filling = false;
            }
        }

        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_Filling)
            {
                return;
            }
            Entry entry = (Entry)m_List.Items[e.Index].Tag;
            if (!entry.Enabled)
            {
                // Setting NewValue back to CurrentValue cancels the change, so a disabled entry
                // keeps its initial state.
                e.NewValue = e.CurrentValue;
                return;
            }
            // Only Checked counts as true; Indeterminate is stored as false.
            entry.Checked = e.NewValue == CheckState.Checked;
        }
    }
}
