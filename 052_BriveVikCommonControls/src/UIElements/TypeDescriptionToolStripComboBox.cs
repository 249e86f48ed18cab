/*
 * Shows one selected object from an item list as a tool strip drop-down button, with the icon and
 * caption taken from a UITypeDescriptor. The item list lives in m_items, and the menu entries are
 * rebuilt from it each time the drop-down opens. Clicking an entry routes through ItemSelected
 * into SelectedItem. Setting SelectedItem refreshes the button's image and text through UpdateItem
 * before SelectedIndexChanged is raised. Pixel sizes are held relative to an owner font height and
 * are rescaled during layout when the owner's font height changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;
using Sm=BriveVik.Services;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Size = System.Drawing.Size;

namespace BriveVik.Common.Controls.UIElements
{
    /// <summary>
    /// This drop down button displays a dropdown instead of the actual
    /// drop down hosted by DropDownControl and thus is much easier to use for
    /// display.
    /// 
    /// If any drawing features are required then pick the TypeDescriptionComboBox
    /// </summary>
    public class TypeDescriptionToolStripComboBox : ToolStripDropDownButton
    {
        public event EventHandler DropDown;

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden) ]
        public UITypeDescriptor Descriptor
        {
            // A null backing field falls back to UITypeDescriptor.Default, so this getter never
            // hands out null. Assigning null restores the default descriptor.
            get { return m_decriptor == null ? UITypeDescriptor.Default : m_decriptor; }
            set { m_decriptor = value; }
        }


        /// <summary>
        /// Owner font height that the pixel sizes below are currently scaled for.
        /// PerformFontAdaption scales by the ratio to the new height and then stores the new
        /// height, so each change is applied once and relative to the previous height.
        /// </summary>
        private int             _CurrentOwnerFontHeight =   16;
        [DefaultValue   (150)   ]
        [Localizable    ( false)]
        public int DropDownWidth { get; set; } = 150;

        private int             _dropDownItemHeight     =   20;
        [DefaultValue   (20)    ]
        [Localizable    (false) ]
        public int DropDownItemHeight
        {
            get { return _dropDownItemHeight; }
            set { _dropDownItemHeight       = value; }
        }

        [DefaultValue   (150)   ]
        [Localizable    (false) ]
        public int PreferredWidth { get; set; } = 150;

        [Localizable(true)]
        public string WatermarkText
        {
            get { return m_watermarkText; }
            // UpdateItem runs at once so that, while nothing is selected, the new watermark shows
            // right away.
            set { m_watermarkText = value; UpdateItem(); }
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size ret                =   base.GetPreferredSize(constrainingSize);
            // Keeps the base height but fixes the width to PreferredWidth, so the button does not
            // grow or shrink with its caption.
            ret.Width               =   PreferredWidth;
            return ret;
        }

        public event EventHandler SelectedIndexChanged;

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden) ]
        public object SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                var prev            =   m_SelectedItem;
                m_SelectedItem      =   value;
                // The display is refreshed before the event fires, so handlers already see the new
                // image and text. Assigning the same reference again refreshes the display but
                // raises no event, because the != check on object compares references.
                UpdateItem();
                if (prev !=     value
                &&  SelectedIndexChanged    !=  null)
                    SelectedIndexChanged.Invoke (this, EventArgs.Empty);
            }
        }

        public BriveVik.Drawing.Size ImageSize
        {
            get
            {
                // Example: Height 25 gives 23x23, and an owning strip with ImageScalingSize 16x16
                // caps this at 12x12. Without a strip the result stays 23x23.
                var size            =   new BriveVik.Drawing.Size(Height - 2, Height - 2);
                var strip  =  this.GetToolStrip();
                if (strip != null)
                {
                    size.Width          =   Math.Min(size.Width,    strip.ImageScalingSize.Width - 4);
                    size.Height         =   Math.Min(size.Height,   strip.ImageScalingSize.Height - 4);
                }

                return size;
            }
        }

        public BriveVik.Drawing.Size DropDownImageSize
            => new BriveVik.Drawing.Size(DropDownItemHeight - 2, DropDownItemHeight - 2);

        public TypeDescriptionToolStripComboBox()
        {
            // The menu entries are not kept between openings; this handler rebuilds them every
            // time the drop-down opens.
            DropDownOpening     +=  TypeDescriptionToolStripComboBox_DropDownOpening;

            TextAlign           =   ContentAlignment.MiddleLeft;
            ImageAlign          =   ContentAlignment.MiddleLeft;
        }

        private void UpdateItem()
        {
            if (SelectedItem == null)
            {
                Image               =   null;
                // With no selection, the button shows no image and the watermark as its text.
                Text                =   WatermarkText;
            }
            else
            {
                var description =   Descriptor.GetTypeDescription(SelectedItem, null, ImageSize);
                if(description.IconProvider != null)
                {
                    // An icon is produced only when the description has an IconProvider. It is
                    // rendered at ImageSize with the button's back color.
                    var args = new IconProviderArgs(ImageSize, BackColor.FromGDI(), WinformsFactory.Default);
                    var icon = description.GetIcon(args);
                    Image               =   icon.ToGDI();
                    // ImageScaling None keeps the icon at the computed ImageSize rather than
                    // letting the strip rescale it.
                    ImageScaling        =   ToolStripItemImageScaling.None;

                }
                else
                    Image               =   null;

                // The caption is passed through Abkuerzen with 27 before it is shown.
                Text                =   description.Caption.Abkuerzen(27);
            }
        }

        [ DesignerSerializationVisibility   (DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            // Returns -1 when nothing is selected or the selected object is not in Items.
            get { return m_items.IndexOf(SelectedItem); }
            set
            {
                if (value < 0)
                {
                    // Any negative index clears the selection. An index at or past Items.Count
                    // throws from the List indexer.
                    SelectedItem        =   null;
                    return;
                }

                SelectedItem        =   m_items[value];
            }
        }


        protected override void OnOwnerFontChanged(EventArgs e)
        {
            base.OnOwnerFontChanged(e);
        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // The counter keeps PerformFontAdaption from running again if layout is re-entered
            // while it is still working.
            if(_InOnLayout == 0)
            {
                _InOnLayout++;
                PerformFontAdaption();
                _InOnLayout--;
            }

            base.OnLayout(e);
        }

        private void PerformFontAdaption()
        {
            // Nothing is scaled until the item has an owner with a font.
            if (Owner?.Font == null)
                return;

            if (this.Owner.Font.Height != this._CurrentOwnerFontHeight)
            {
                // Example: owner font height 24 against a stored 16 gives a factor of 1.5.
                // DropDownWidth becomes 225, DropDownItemHeight 30 and PreferredWidth 225, and 24
                // is then stored.
                float factor            =   (float)Owner.Font.Height / (float)this._CurrentOwnerFontHeight;
                this._CurrentOwnerFontHeight    =   Owner.Font.Height;

                DropDownWidth           =   (int)((float)DropDownWidth      * factor);
                DropDownItemHeight      =   (int)((float)DropDownItemHeight * factor);
                PreferredWidth          =   (int)((float)PreferredWidth     * factor);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }

        void TypeDescriptionToolStripComboBox_DropDownOpening(object sender, EventArgs e)
        {
            // DropDown is raised before the list is built, so subscribers can still change Items
            // for this opening.
            if(DropDown != null)
                DropDown(this, EventArgs.Empty);
            var descriptor          =   Descriptor ?? UITypeDescriptor.Default;
            DropDownItems.Clear();

            // Entries are generated from the current Items with Descriptor and DropDownImageSize.
            // ItemSelected is passed as the click callback.
            var items = Helper.GenerateToolItemsForObjects(m_items, Descriptor, null, DropDownImageSize, this.BackColor.FromGDI(),
                    this.ItemSelected);

            ToolStripDropDown dd=base.DropDown;

            var first           = true;

            foreach (ToolStripItem item in items)
            {
                if (first && !(item is ToolStripSeparator))
                {
                    first           =   false;
                    // Padding the first non-separator entry's text to 40 characters widens that
                    // entry's text, which widens the drop-down.
                    item.Text           =   item.Text.PadRight(40);
                }

                // Entries keep the icon size they were generated with instead of being rescaled by
                // the drop-down.
                item.ImageScaling   = ToolStripItemImageScaling.None;
                DropDownItems.Add(item);
            }
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            var item                =   sender as ToolStripItem;
            // Clicks on separators do not change the selection. A sender that is not a
            // ToolStripItem clears it.
            if (item is ToolStripSeparator)
                return;

            // The clicked entry's Tag becomes the new selection, which fires SelectedIndexChanged
            // when it differs from the current one.
            SelectedItem            =   item == null ? null : item.Tag;
        }

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        public ComboBoxStyle DropDownStyle
        {
            // Always reports DropDownList; this property has no setter.
            get { return ComboBoxStyle.DropDownList; }
        }

        public IList Items
        {
            // Returns the live backing list. Changes show up the next time the drop-down opens,
            // and SelectedIndex indexes into this same list.
            get { return m_items; }
        }

        private UITypeDescriptor    m_decriptor;
        private int                 _InOnLayout;
        private string              m_watermarkText;
        private object              m_SelectedItem;
        private List<object>        m_items = new List<object>();
    }
}
