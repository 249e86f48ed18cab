/*
 * Presents the objects of a DataSource as sub-menu entries of a menu item, described through a
 * UITypeDescriptor, and tracks which one was clicked as SelectedItem. The entries are regenerated
 * on every DropDownOpening, and a click stores the entry's Tag as SelectedItem, which raises
 * SelectedItemChanged when the reference changes. When ShowSelection is set, the menu item's own
 * image, text and tooltip mirror the selected object; otherwise they stay as configured.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using Sm=BriveVik.Services;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionToolStripMenuItem : ToolStripMenuItem
    {
        public TypeDescriptionToolStripMenuItem()
        {
            DropDownOpening     +=  TypeDescriptionToolStripItem_DropDownOpening;
            // Descriptor is set before SelectedItem, because UpdateItem reads it whenever
            // ShowSelection is on.
            Descriptor              =   UITypeDescriptor.Default;

            DisplayStyle            =   ToolStripItemDisplayStyle.ImageAndText;
            // At this point ShowSelection is still false and the field is already null, so this
            // assignment neither changes the display nor raises the event.
            SelectedItem            =   null;
        }

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden)]
        public IEnumerable DataSource { get; set; }

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor { get; set; }

        public event EventHandler SelectedItemChanged;

        private object          m_SelectedItem;

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                var prev            =   m_SelectedItem;
                m_SelectedItem      =   value;
                // The display is updated before the event, and the event fires only when the
                // reference differs from the previous one.
                UpdateItem();
                if (prev !=     value
                &&  SelectedItemChanged !=  null)
                    SelectedItemChanged.Invoke  (this, EventArgs.Empty);
            }
        }

        [ DefaultValue  (false)    ]
        public bool ShowSelection { get; set; }

        private void UpdateItem()
        {
            // With ShowSelection off, the item keeps whatever image and text it was given. Turning
            // it on later takes effect only at the next SelectedItem assignment.
            if(!ShowSelection)
                return;

            if(SelectedItem == null)
            {
                Image               =   null;
                Text                =   null;
                ToolTipText         =   null;
            }
            else
            {
                var description =   Descriptor.GetTypeDescription(SelectedItem);
                // The icon is sized to the item's image scaling size and drawn with its back
                // color. Text and tooltip come from the same description.
                Image               =   description.GetIcon(new IconProviderArgs(this.GetImageScalingSize().FromGDI(), this.BackColor.FromGDI(), WinformsFactory.Default))
                    .ToGDI();
                Text                =   description.Caption;
                ToolTipText         =   description.ToolTipText;
            }
        }


        void TypeDescriptionToolStripItem_DropDownOpening(object sender, EventArgs e)
        {
            // The old entries are cleared first, so a null DataSource leaves an empty sub-menu.
            DropDownItems.Clear();
            if(DataSource == null)
                return;

            var items = Helper.GenerateToolItemsForObjects(DataSource, Descriptor, null, this.select_item);

            foreach (var item in items)
                DropDownItems.Add(item);
        }

        void select_item(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;
            // The clicked entry's Tag becomes the selection; a sender that is not a ToolStripItem
            // clears it.
            SelectedItem            =   item == null ? null : item.Tag;
        }

        [ DefaultValue  (ToolStripItemDisplayStyle.ImageAndText) ]
        public new ToolStripItemDisplayStyle DisplayStyle
        {
            get { return base.DisplayStyle; }
            set { base.DisplayStyle = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // Subscribers are dropped before base disposal, and the data and descriptor references
            // are released after it.
            SelectedItemChanged     =   null;
            base.Dispose(disposing);
            DataSource              =   null;
            Descriptor              =   null;
        }
    }
}
