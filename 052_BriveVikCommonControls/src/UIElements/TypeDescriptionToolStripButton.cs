/*
 * Drop-down toolbar button that rebuilds its menu from DataSource each time it opens, with the
 * entries created by Helper.GenerateToolItemsForObjects and the Descriptor. Clicking an entry
 * stores that entry's Tag as SelectedItem, and every assignment raises SelectedItemChanged. When
 * ShowSelection is on, each assignment also copies the selected object's icon, caption and tooltip
 * onto the button, and null clears its image and text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.ComponentModel;
using System.ComponentModel;
using System.Collections;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionToolStripButton : ToolStripDropDownButton
    {
        public TypeDescriptionToolStripButton()
        {
            DropDownOpening += new EventHandler(TypeDescriptionToolStripItem_DropDownOpening);
            Descriptor = UITypeDescriptor.Default;
            DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            // Goes through the setter. ShowSelection is still false and no handlers are attached
            // yet, so nothing visible happens.
            SelectedItem = null;
        }

        /// <summary>
        /// Gets or sets the DataSource containing the objects that will be displayed
        /// by this component.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable DataSource
        {
            get;set;
        }

        /// <summary>
        /// Gets or sets the UITypeDescriptor used to generate the item decriptions.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor
        {
            get;set;
        }

        /// <summary>
        /// Invoked whenever the SelectedItem property changed.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        private object m_SelectedItem;
        /// <summary>
        /// Gets or sets the SelectedItem.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get { return m_SelectedItem; }
            set 
            {
                // No equality check, so assigning the current value again still refreshes the
                // button and raises the event.
                m_SelectedItem = value;
                UpdateItem();
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the control shows the current selection via its icon etc.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSelection
        {
            // Read only inside UpdateItem. Switching it on does not refresh the button until
            // SelectedItem is next assigned.
            get;
            set;
        }

        private void UpdateItem()
        {
            if (!ShowSelection) return;
            if (SelectedItem == null)
            {
                // Only image and text are reset, so the tooltip of the previous selection stays.
                Image = null;
                Text = null;
            }
            else
            {
                var desc = Descriptor.GetTypeDescription(SelectedItem);
                // The icon is requested at the button's image scaling size and against its
                // background colour.
                Image = desc.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(this.GetImageScalingSize().FromGDI(), BackColor.FromGDI(), WinformsFactory.Default)).ToGDI();
                Text = desc.Caption;
                ToolTipText = desc.ToolTipText;
            }
        }

        void TypeDescriptionToolStripItem_DropDownOpening(object sender, EventArgs e)
        {
            // The menu is rebuilt on each opening, so changes to DataSource between openings show
            // up. A null source leaves the menu empty.
            DropDownItems.Clear();
            if (DataSource == null) return;
            var items = Helper.GenerateToolItemsForObjects(DataSource, Descriptor, null, new EventHandler(select_item));
            foreach (var i in items)
                DropDownItems.Add(i);
        }

        private void select_item(object sender,EventArgs e)
        {
            var item = sender as ToolStripItem;
            // A sender that is not a ToolStripItem selects null.
            SelectedItem = item == null ? null :  item.Tag;
        }

        [DefaultValue(ToolStripItemDisplayStyle.ImageAndText)]
        public new ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return base.DisplayStyle;
            }
            set
            {
                base.DisplayStyle = value;
            }
        }



        protected override void Dispose(bool disposing)
        {
            // Handlers are dropped before base disposal so no selection event reaches them
            // afterwards.
            SelectedItemChanged = null;
            base.Dispose(disposing);
            DataSource = null;
            Descriptor = null;
        }
    }
}
