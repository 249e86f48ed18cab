/*
 * Shows ILTComponent objects as a checkable list. Each item carries its component in Tag, is
 * captioned with Path for a WindowlessComponent and with Caption otherwise, and gets an icon when
 * the component provides one. Callers fill the list with AddComponent and then read Items (all
 * components) or Selection (checked ones), both in list order. When Multiselect is false, the
 * ItemCheck and ItemChecked handlers cooperate: a click cannot uncheck the checked item, and
 * checking an item unchecks all the others. The shared bInItemCheck flag switches these rules off
 * until Load and while the handlers clear checks themselves.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Data.Common.Views;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Layout;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.AppHelper;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Services.WinForms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents
{
    public partial class PageSelectWindowlessComponents : WizardPage
    {
        /// <summary>
        /// While true, both check handlers skip the single-select rules. It is true from
        /// construction until Load, and it is raised again during ItemChecked's clearing loop.
        /// </summary>
        private bool bInItemCheck;

        /// <summary>
        /// Starts true with the default checkboxes. The setter does nothing unless the value
        /// actually changes.
        /// </summary>
        private bool m_bMultiselect = true;

        public PageSelectWindowlessComponents()
        {
            this.bInItemCheck = true;
            
            InitializeComponent();
        }

        public void AddComponent(ILTComponent c)
        {
            AddComponent(c, false);
        }

        public void AddComponent(ILTComponent c, bool bCheck)
        {
            WindowlessComponent subobject = c as WindowlessComponent;

            string sCaption = subobject == null ? c.Caption : subobject.Path;

            ListViewItem item = listView1.Items.Add(sCaption);
            item.Tag = c;
            item.Checked = bCheck;

            if (c is IIconProvider)
            {
                // The icon is requested at the image list's size and against the list's background
                // colour, converting between GDI types and the drawing library's types.
                var drawingImage = ((IIconProvider)c).GetIcon(new IconProviderArgs(BriveVik.Drawing.Winforms.Extensions.FromGDI(this.imageList1.ImageSize), BriveVik.Drawing.Winforms.Extensions.FromGDI(this.listView1.BackColor), WinformsFactory.Default));
                if(drawingImage != null)
                {
                    // The index is read before Add, so it equals the slot the new image is
                    // appended to. For example, with three images already present, the item uses
                    // index 3.
                    item.ImageIndex = this.imageList1.Images.Count;

                    this.imageList1.Images.Add(BriveVik.Drawing.Winforms.Extensions.ToGDI(drawingImage));
                }
            }

        }

        public bool Multiselect
        {
            get { return m_bMultiselect; }
            set 
            {
                if (m_bMultiselect == value)
                    return;
                m_bMultiselect = value; 
                // Single-select mode swaps the checkbox glyphs for 14 by 14 radio-button images
                // drawn on the list background. Clearing the state image list brings the default
                // checkboxes back.
                if(!m_bMultiselect)
                {
                    listView1.StateImageList = RadioButtonImageList.Create(new Size(14, 14), listView1.BackColor);
                }
                else
                {
                    listView1.StateImageList = null;
                }
            }
        }

        public List<ILTComponent> Items
        {
            get
            {
                List<ILTComponent> l = new List<ILTComponent>();
                foreach (ListViewItem item in listView1.Items)
                {
                    // A Tag that is not an ILTComponent becomes null in the returned list.
                    l.Add(item.Tag as ILTComponent);
                }
                return l;
            }
        }

        public List<ILTComponent> Selection
        {
            get
            {
                List<ILTComponent> l = new List<ILTComponent>();
                foreach (ListViewItem item in listView1.Items)
                {
                    if (item.Checked)
                        l.Add(item.Tag as ILTComponent);
                }
                return l;
            }
        }

        private void listView1_Resize(object sender, EventArgs e)
        {
            // The list's only column is stretched to the full list width on every resize.
            columnHeaderElemente.Width = listView1.Width;
        }

        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Skipped while the page is still being filled before Load, and while this handler is
            // itself unchecking other items.
            if (bInItemCheck)
                return;
            if (Multiselect)
                return;

            // Raising the flag keeps the unchecks below from re-entering this handler and lets
            // ItemCheck accept them instead of reverting them.
            bInItemCheck = true;
            foreach (ListViewItem item in listView1.Items)
            {
                if (item != e.Item)
                    item.Checked = false;
            }
            bInItemCheck = false;
        }

        private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!Multiselect)
            {
                // In single-select mode, any uncheck not made by the clearing loop is turned back
                // into a check, so clicking the checked item leaves it checked.
                if (e.NewValue == CheckState.Unchecked)
                {
                    if (!bInItemCheck)
                        e.NewValue = CheckState.Checked;
                }
            }
        }

        private void PageSelectWindowlessComponents_Load(object sender, EventArgs e)
        {
            // From here on the single-select rules apply. Checks set through AddComponent before
            // Load are not filtered.
            this.bInItemCheck = false;
        }
    }
}
