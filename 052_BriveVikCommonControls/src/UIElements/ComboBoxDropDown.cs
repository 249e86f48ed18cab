/*
 * Shows one selected object in a combo box and lets the user pick another from a drop-down control
 * that implements IDropDownControl. When the drop-down is attached, this control subscribes to its
 * events and copies Descriptor, DataSource and SelectedItem into it. InitDropDownControl also sets
 * the drop-down's width and calls PrepareShow. When the drop-down's selection changes,
 * SelectedItem is updated, and when it closes, it is hidden. PaintContent draws the selection
 * through the TypeDescription that Descriptor returns, dims the text when nothing is selected, and
 * manages a tooltip. The Helper class builds menu items from the same kind of descriptor and nests
 * them under category submenus.
 */
using BriveVik.Common.UIElements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls;

namespace BriveVik.Common.Controls.UIElements
{
    /// <summary>
    /// The drop-down it opens must implement IDropDownControl and also be a Control.
    /// </summary>
    public class ComboBoxDropDown : ComboBoxDropDownBase
    {
        public ComboBoxDropDown()
            : base()
        {
            // -1 means "no override"; PaintContent copies the value into SkipCategoriesHint only
            // when it is greater than -1.
            this.OverrideLabelSkipCategories = -1;
            // PaintContent calls Descriptor.GetTypeDescription without a null check, so Descriptor
            // needs a value before the first paint.
            Descriptor = UITypeDescriptor.Default;
        }

        protected override void Dispose(bool disposing)
        {
            // Removing all subscribers means the disposed control keeps no references to handler
            // owners.
            SelectedItemChanged = null;
            base.Dispose(disposing);
        }

        #region properties


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public UITypeDescriptor Descriptor
        {
            get;
            set;
        }

        protected object m_SelectedItem;


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                // This compares object references, so assigning the same instance again raises no
                // event and causes no repaint, while an equal but distinct instance counts as a
                // change.
                if (m_SelectedItem == value)
                {
                    return;
                }
                m_SelectedItem = value;
                // The event is raised before the repaint, so handlers already see the new value.
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, EventArgs.Empty);
                }
                Invalidate();
            }
        }

        [DefaultValue(false)]
        [Browsable(true)]
        public bool CanDeleteValue
        {
            get;
            set;
        }

        [DefaultValue((string)null)]
        [Localizable(true)]
        public string EmptySelectionText
        {
            get;
            set;
        }

        [DefaultValue((string)null)]
        [Localizable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EmptySelectionTooltipText
        {
            get;
            set;
        }

        #endregion

        public event EventHandler SelectedItemChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object DataSource
        {
            get;
            set;
        }


        /// <summary>
        /// Returns null when there is no drop-down control or it does not implement
        /// IDropDownControl; callers then fall back to the base behaviour.
        /// </summary>
        private IDropDownControl ToIDropDownControl()
        {
            return DropDownControl as IDropDownControl;
        }

        protected override System.Drawing.Size GetDropDownSize( )
        {
            IDropDownControl ddc = ToIDropDownControl( ); 
            if ( ddc == null )
            {
                return base.GetDropDownSize( ); 
            }

            // The size comes from the drop-down's own DropDownWidth and DropDownHeight instead of
            // the base calculation.
            System.Drawing.Size ddSize = new System.Drawing.Size( ddc.DropDownWidth, ddc.DropDownHeight );

            return ddSize;
        }

        protected virtual IDropDownControl CreateIDropDownControl( )
        {
            return new DropDownControl( ); 
        }

        /// <summary>
        /// This is sealed, so subclasses supply their drop-down by overriding
        /// CreateIDropDownControl. An implementation that is not also a Control raises
        /// InvalidOperationException.
        /// </summary>
        protected sealed override Control CreateDropDownControl()
        {
            Control ddc = CreateIDropDownControl( ) as Control; 
            if ( ddc == null )
            {
                throw new InvalidOperationException( ); 
            }
            return ddc; 

        }

        protected override void InitDropDownControl(int parentWidth)
        {
            base.InitDropDownControl(parentWidth);
            IDropDownControl dd = ToIDropDownControl();
            if (dd == null)
            {
                // If the drop-down is not an IDropDownControl, initialisation stops here and none
                // of its properties are set.
                Logging.TraceHelper.Assert(false, false); 
                return;
            }
            dd.Descriptor = Descriptor;
            dd.DataSource = DataSource;
            dd.SelectedItem = SelectedItem;
            // PrepareShow runs last, so it sees the descriptor, data, selection and width that
            // were just set.
            dd.PreferedWidth = GetDropDownWidth(DropDownControl, parentWidth);
            dd.PrepareShow();
        }
        protected override int GetDropDownWidth(Control ctl, int preferredWidth)
        {
            IDropDownControl dd = ctl as IDropDownControl;
            // Only with AutosizeDropDownWidth does the drop-down compute its own width from the
            // given preferred width; otherwise the base width is used.
            if (AutosizeDropDownWidth && dd != null)
            {
                return dd.CalcPreferredWidth(preferredWidth);
            }
            else
            {
                return base.GetDropDownWidth(ctl, preferredWidth);
            }
        }
        /// <summary>
        /// These handlers must be removed in DetachDropDownControl; attaching twice without a
        /// detach would make every event run twice.
        /// </summary>
        protected override void AttachDropDownControl()
        {
            IDropDownControl dd = ToIDropDownControl();
            if (dd != null)
            {
                dd.SelectedItemChanged += ctl_SelectedItemChanged;
                dd.Closed += ctl_Closed;
                dd.Descriptor = Descriptor;
                dd.DataSource = DataSource;
                dd.SelectedItem = SelectedItem;
            }
            base.AttachDropDownControl();
        }

        protected override void DetachDropDownControl()
        {
            IDropDownControl dd = ToIDropDownControl();
            if (dd != null)
            {
                dd.SelectedItemChanged -= ctl_SelectedItemChanged;
                dd.Closed -= ctl_Closed;
                // Clearing these leaves the detached drop-down holding no references to this
                // control's data, selection or descriptor.
                dd.DataSource = null;
                dd.SelectedItem = null;
                dd.Descriptor = null;
            }
            base.DetachDropDownControl();
        }

        /// <summary>
        /// Returns false for a null DataSource. A non-null source that is not enumerable counts as
        /// having items. An enumerable counts only if it yields at least one element: an empty list
        /// gives false, and a list with one element gives true.
        /// </summary>
        protected bool ItemsAvailable()
        {
            if (DataSource == null)
            {
                return false;
            }
            bool hasItems = true;
            IEnumerable enumerableSource = DataSource as IEnumerable;
            if (enumerableSource != null)
            {
                var enumerator = enumerableSource.GetEnumerator();
                hasItems = enumerator != null ? enumerator.MoveNext() : false;
            }
            return hasItems;
        }

        protected override void PaintContent(DrawComboContentArgs e)
        {
            // The descriptor's description is replaced by the placeholder only when nothing is
            // selected, no items exist and EmptySelectionText is set.
            BriveVik.Common.UIElements.TypeDescription desc = Descriptor.GetTypeDescription(SelectedItem, null, new BriveVik.Drawing.Size(), false);
            if (SelectedItem == null && !ItemsAvailable() && !string.IsNullOrEmpty(EmptySelectionText))
            {
                desc = new Common.UIElements.TypeDescription(EmptySelectionText, (BriveVik.Drawing.IImage)null);
            }
            if (desc == null)
            {
                return;
            }
            if (OverrideLabelSkipCategories > -1)
            {
                desc.SkipCategoriesHint = OverrideLabelSkipCategories;
            }
            var drawArgs = new BriveVik.Common.UIElements.DrawTypeDescriptionArgs();
            drawArgs.Graphics = e.Graphics.FromGDI();
            drawArgs.Font = e.Font.FromGDI();
            drawArgs.Brush = e.ForeColor.FromGDI();
            drawArgs.Bounds = e.Bounds.FromGDI();
            drawArgs.BackColor = e.BackColor.FromGDI();
            drawArgs.State = e.State;
            // With no selection, the text brush is mixed 50 with the background colour, so the
            // caption or placeholder is drawn dimmed.
            if (SelectedItem == null && drawArgs.Brush is SolidBrush)
            {
                var scolor = ((SolidBrush)drawArgs.Brush).Color;
                var nBColor = scolor.Mix(drawArgs.BackColor, 50);
                drawArgs.Brush = new SolidBrush(nBColor);
            }
            desc.Draw(drawArgs);
            // Caption tooltips are set only in these states. ShowItemTooltip shows the item's ToolTipText,
            // and the other settings show the full caption.
            if (e.State == UIElementItemStates.Normal || e.State == UIElementItemStates.Hover || e.State == UIElementItemStates.Highlighted)
            {
                // ShowAlways and ShowItemTooltip always set a tooltip. ShowForCropped sets one
                // only when the caption does not fit the client rectangle.
                bool showTooltip = TooltipSettings == Common.Controls.Boxes.TooltipSettings.ShowAlways 
                    || TooltipSettings == Common.Controls.Boxes.TooltipSettings.ShowItemTooltip;
                showTooltip |= TooltipSettings == Common.Controls.Boxes.TooltipSettings.ShowForCropped && !desc.FitsBounds(e.Graphics.FromGDI(), this.Font.FromGDI(), this.ClientRectangle.FromGDI());
                if (showTooltip)
                {
                    if (_ToolTip == null)
                    {
                        _ToolTip = new ToolTip();
                    }
                    bool useIt = TooltipSettings == Common.Controls.Boxes.TooltipSettings.ShowItemTooltip;
                    _ToolTip.SetToolTip(this, useIt ? desc.ToolTipText : desc.FullCaption);
                    // Returning here skips the empty-selection tooltip logic below, so a caption
                    // tooltip takes precedence.
                    return;
                }
            }
            // This point is reached in other states, or when no caption tooltip applies. The
            // empty-selection tooltip is shown when nothing is selected and no items exist;
            // otherwise any existing tooltip text is cleared.
            if (SelectedItem == null && !ItemsAvailable() && !string.IsNullOrEmpty(EmptySelectionTooltipText))
            {
                if (_ToolTip == null)
                {
                    _ToolTip = new ToolTip();
                }
                if (_ToolTip != null)
                {
                    _ToolTip.SetToolTip(this, EmptySelectionTooltipText);
                    return;
                }
            }
            else if (_ToolTip != null)
            {
                _ToolTip.SetToolTip(this, null);
            }
        }

        private void ctl_SelectedItemChanged(object sender, EventArgs e)
        {
            IDropDownControl dd = ToIDropDownControl();
            if (dd != null)
            {
                // Assigning through the property setter raises this control's SelectedItemChanged
                // and repaints it.
                this.SelectedItem = dd.SelectedItem;
            }
        }

        /// <summary>
        /// Closing the drop-down control hides the drop-down of this combo box.
        /// </summary>
        private void ctl_Closed(object sender, EventArgs e)
        {
            HideDropDown();
        }

        [DefaultValue(-1)]
        public int OverrideLabelSkipCategories
        {
            get;
            set;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only an unmodified Delete that the base did not handle clears the value, and only
            // when CanDeleteValue is set.
            if (!e.Handled && CanDeleteValue && e.Modifiers == 0)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    e.Handled = true;
                    SelectedItem = null;
                }
            }
        }

    }
}

#region extensions


namespace BriveVik.Common.Controls.UIElements
{
    /// <summary>
    /// Builds ToolStrip menu items for a set of objects, with captions and icons taken from a
    /// UITypeDescriptor.
    /// </summary>
    public static class Helper
    {
        public static List<ToolStripItem> GenerateToolItemsForObjects(IEnumerable items, object context,
            EventHandler clickHandler)
        {
            // Uses UITypeDescriptor.Default as the descriptor.
            return GenerateToolItemsForObjects(items, UITypeDescriptor.Default, context, clickHandler);
        }

        public static List<ToolStripItem> GenerateToolItemsForObjects(IEnumerable items, UITypeDescriptor descriptor, object context,
            EventHandler clickHandler)
        {
            // Uses 16x16 icons and Color.Empty as the background.
            return GenerateToolItemsForObjects(items, descriptor, context, new BriveVik.Drawing.Size(16, 16), Color.Empty, clickHandler);
        }
        public static List<ToolStripItem> GenerateToolItemsForObjects(IEnumerable items, UITypeDescriptor descriptor, object context,
            BriveVik.Drawing.Size imageSize, Color backColor, EventHandler clickHandler)
        {
            // A null item set gives an empty list instead of an exception.
            if (items == null)
            {
                return new List<ToolStripItem>();
            }

            // This menu item only serves as a container; its direct children are what the method
            // returns.
            var rootItem = new ToolStripMenuItem();

            foreach (var item in items)
            {
                // A separator in the input becomes a new separator at the top level, outside any
                // category.
                if (item is ToolStripSeparator)
                {
                    rootItem.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                BriveVik.Common.UIElements.TypeDescription desc = descriptor.GetTypeDescription(item, context, imageSize, false);

                // Returns the deepest category submenu for this item, or null when it has no
                // categories.
                ToolStripDropDownItem catItem = CreateCategories(rootItem, desc, imageSize, backColor);

                string text = desc.FullCaption;
                var mnu = new ToolStripMenuItem(text, desc.GetIcon(new IconProviderArgs(imageSize, backColor, WinformsFactory.Default)).ToGDI(), clickHandler);
                // The source object is stored in Tag, so clickHandler can tell which object was
                // chosen.
                mnu.Tag = item;
                if (catItem != null)
                {
                    catItem.DropDownItems.Add(mnu);
                }
                else
                {
                    rootItem.DropDownItems.Add(mnu);
                }
            }
            // The items are copied into a new list rather than returning the container's
            // collection.
            return new List<ToolStripItem>(rootItem.DropDownItems.Cast<ToolStripItem>());
        }

        /// <summary>
        /// Walks the description's category path from the given parent, reusing an existing submenu
        /// whose Tag equals the category, and otherwise creating one.
        /// </summary>
        private static ToolStripDropDownItem CreateCategories(ToolStripDropDownItem item, BriveVik.Common.UIElements.TypeDescription description,
            BriveVik.Drawing.Size imageSize, Color backColor)
        {
            if (description == null || description.Categories == null || description.Categories.Count == 0)
            {
                return null;
            }

            ToolStripDropDownItem curParent = item;
            int level = 0;
            foreach (var desc in description.Categories)
            {
                // A match whose Tag is equal but which is not a ToolStripDropDownItem yields null
                // here, so a new submenu is created beside it.
                ToolStripDropDownItem curItem = curParent.DropDownItems.Cast<ToolStripItem>()
                    .Where(cIt => object.Equals(cIt.Tag, desc))
                    .Select(cIt => cIt as ToolStripDropDownItem)
                    .FirstOrDefault();
                // A positive SkipCategoriesHint limits the nesting depth. For example, with hint 2
                // and categories A, B, C, submenus A and B are created, the loop stops at C, and
                // the item is placed under B.
                if (description.SkipCategoriesHint > 0 && level >= description.SkipCategoriesHint)
                {
                    break;
                }
                if (curItem == null)
                {
                    curItem = new ToolStripMenuItem(desc.Caption,
                        desc.GetIcon(new IconProviderArgs(imageSize, backColor, WinformsFactory.Default)).ToGDI());
                    curItem.Tag = desc;
                    curParent.DropDownItems.Add(curItem);
                }
                curParent = curItem;
                level++;
            }
            // Returns the deepest category submenu that was reached.
            return curParent;
        }
    }
}
#endregion // extensions
