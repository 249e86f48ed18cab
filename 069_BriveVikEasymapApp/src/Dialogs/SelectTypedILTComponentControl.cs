/*
 * Shows, as a tile list, the components an object navigator finds for each configured type, and
 * keeps a selection over them. Fill asks ObjectNavigator.FindTypedObject once per type and sorts
 * the matches if ObjectSort is set. InternalFill then runs each match through the select-object
 * handler and the CanInsertObject event, builds an item with caption and icon from TypeDescriptor,
 * and places it in a group. The selection is captured before the list is cleared and written back
 * afterwards. Until the control has first become visible, selection reads return the last assigned
 * array.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using Keys = System.Windows.Forms.Keys;

#pragma warning disable 1591

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// ListView, die die vom ObjectNavigator gelieferten ILTComponents der angegebenen Typen zur Auswahl anzeigt.
    /// </summary>
    public class SelectTypedILTComponentControl : ListView
    {
        #region Members

        /// <summary>
        /// Types whose instances are listed; while this is null, Fill only empties the list.
        /// </summary>
        private Type[] m_t = null;
        /// <summary>
        /// Source queried once per entry of Types by Fill; Fill expects it to be set whenever Types
        /// is set.
        /// </summary>
        private IObjectNavigator m_nav = null;
        /// <summary>
        /// Optional order applied to the collected components before items are built; null keeps
        /// the navigator's order, type by type.
        /// </summary>
        private IComparer<ILTComponent> m_sorter = null;

        /// <summary>
        /// When true, items are grouped by the path their type description generates rather than by
        /// the type caption.
        /// </summary>
        private bool m_UsePath = true;
        private bool m_UseGroups = true;
        /// <summary>
        /// Key and header of the fallback group, used for types without a caption attribute and for
        /// components whose path is empty.
        /// </summary>
        private string m_DefaultGroupCaption = "";

        /// <summary>
        /// Last array assigned through SelectedObject or SelectedObjects; reads return it only
        /// until the control has first been shown.
        /// </summary>
        private ILTComponent[] _selectedObjects = null;
        /// <summary>
        /// Filter consulted before CanInsertObject for each candidate; assigning it refills the
        /// list.
        /// </summary>
        private EventHandler<CancelEventArgs> m_selectObjectHandler = null;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public SelectTypedILTComponentControl()
        {
            // Single selection is the starting state; the re-declared MultiSelect below carries
            // the same DefaultValue.
            MultiSelect = false;
            InitializeComponent();
            // Supplies captions, icons and paths for every item; GetElementGroup and InternalFill
            // call it without checking it for null.
            TypeDescriptor = BriveVik.WindowlessComponents.WindowlessComponentTypeDescriptor.Default;
        }

        #endregion

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TypeDescriptor { get; set; }

        #region Control-Members

        /// <summary>
        /// The re-declared base properties below only change designer attributes, so the designer's
        /// defaults match the values InitializeComponent sets.
        /// </summary>
        [DefaultValue(false)]
        public new bool MultiSelect
        {
            get { return base.MultiSelect; }
            set { base.MultiSelect = value; }
        }

        [DefaultValue(ListViewAlignment.Top)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ListViewAlignment Alignment
        {
            get { return base.Alignment; }
            set { base.Alignment = value; }
        }

        [DefaultValue(View.Tile)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new View View
        {
            get { return base.View; }
            set { base.View = value; }
        }

        [DefaultValue(true)]
        public new bool FullRowSelect
        {
            get { return base.FullRowSelect; }
            set { base.FullRowSelect = value; }
        }

        [DefaultValue(false)]
        public new bool HideSelection
        {
            get { return base.HideSelection; }
            set { base.HideSelection = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ImageList LargeImageList
        {
            get { return base.LargeImageList; }
            set { base.LargeImageList = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ImageList SmallImageList
        {
            get { return base.SmallImageList; }
            set { base.SmallImageList = value; }
        }

        #endregion

        #region UITypedILTComponent-Members

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IObjectNavigator ObjectNavigator
        {
            get { return m_nav; }
            set { m_nav = value; }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type[] Types
        {
            get { return m_t; }
            set { m_t = value; }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComparer<ILTComponent> ObjectSort
        {
            get { return m_sorter; }
            set { m_sorter = value; }
        }

        #endregion

        #region Features

        [DefaultValue(true)]
        public bool UsePath
        {
            get { return m_UsePath; }
            set { m_UsePath = value; }
        }

        [DefaultValue(true)]
        public bool UseGroups
        {
            get { return m_UseGroups; }
            set { m_UseGroups = value; }
        }

        [DefaultValue("")]
        public string DefaultGroupCaption
        {
            get { return m_DefaultGroupCaption; }
            set { m_DefaultGroupCaption = value; }
        }
        #endregion

        #region Handling selected Items
        /// <summary>
        /// Stays true until the control first becomes visible; while true, selection reads come
        /// from _selectedObjects instead of the items' selection state.
        /// </summary>
        bool _wasNeverVisible = true;
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                _wasNeverVisible = false;
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent SelectedObject
        {
            get
            {
                // Before the first show: the first element of the cached array, or null if no
                // array was assigned.
                if (_wasNeverVisible)
                {
                    return _selectedObjects?.FirstOrDefault();
                }
                else
                {
                    if (SelectedItems.Count > 0)
                    {
                        return SelectedItems[0].Tag as ILTComponent;
                    }
                    else if (Items.Count == 1)
                    {
                        return Items[0].Tag as ILTComponent;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            set
            {
                // The value is cached even if no item carries it, so a later Fill can restore it;
                // items are matched with Equals, so every item whose tag compares equal gets
                // selected.
                _selectedObjects = new ILTComponent[] { value };
                SelectedItems.Clear();
                foreach (ListViewItem li in Items)
                {
                    if (Equals(li.Tag, value))
                    {
                        li.Selected = true;
                    }
                }
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent[] SelectedObjects
        {
            get
            {
                if (_wasNeverVisible)
                {
                    return _selectedObjects;
                }
                else
                {
                    // Each selected item's Tag is cast with 'as', so an item whose Tag isn't an
                    // ILTComponent contributes a null element.
                    List<ILTComponent> c = new List<ILTComponent>();
                    foreach (ListViewItem li in SelectedItems)
                    {
                        c.Add(li.Tag as ILTComponent);
                    }
                    return c.ToArray();
                }
            }
            set
            {
                _selectedObjects = value;
                SelectedItems.Clear();
                // Null clears both the selection and the cache; otherwise each item is selected
                // whose Tag equals any element of the array.
                if (value == null)
                {
                    return;
                }
                foreach (ListViewItem li in Items)
                {
                    foreach (object o in value)
                    {
                        if (Equals(li.Tag, o))
                        {
                            li.Selected = true;
                        }
                    }
                }
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EventHandler<CancelEventArgs> SelectObjectHandler
        {
            get { return m_selectObjectHandler; }
            // Refills at once; with Types still null that only empties the list.
            set
            {
                m_selectObjectHandler = value;
                Fill();
            }
        }
        #endregion

        #region AfterFill-Event

        public event EventHandler AfterFill;

        /// <summary>
        /// Subscribers run first and may select something; if the list is still unselected
        /// afterwards, the first item is selected, so a non-empty list ends a Fill with a
        /// selection.
        /// </summary>
        private void FireAfterFill()
        {
            if (AfterFill != null)
            {
                AfterFill(this, System.EventArgs.Empty);
            }
            if (SelectedItems.Count <= 0 && Items.Count > 0)
            {
                Items[0].Selected = true;
            }
        }
        #endregion

        #region CanInsertObject-Event

        public event CancelEventHandler CanInsertObject;

        /// <summary>
        /// Both filters share one CancelEventArgs: the select-object handler runs first and a
        /// cancel there skips the CanInsertObject event; otherwise the event sees the same args and
        /// any subscriber can still cancel. Returns true when the component may be listed.
        /// </summary>
        private bool FireCanInsertObject(object sender)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (m_selectObjectHandler != null)
            {
                m_selectObjectHandler(sender, args);
            }
            if (args.Cancel)
            {
                return false;
            }
            if (CanInsertObject != null)
            {
                CanInsertObject(sender, args);
            }
            return !args.Cancel;
        }
        #endregion

        #region IListView-Implementierung (gehört eigentlich nicht hierher)

        /// <summary>
        /// Groups by the plural caption of the type's TypeCaptionAttribute, reusing a group already
        /// keyed by that caption so types sharing a caption share one group; types without the
        /// attribute go to the DefaultGroupCaption group, created on first use.
        /// </summary>
        protected virtual ListViewGroup GetGroup(Type t)
        {
            ListViewGroup lvg = null;

            object[] aCaption = t.GetCustomAttributes(typeof(TypeCaptionAttribute), false);
            if ((aCaption != null) && (aCaption.GetUpperBound(0) > -1))
            {
                TypeCaptionAttribute tc = (TypeCaptionAttribute)aCaption[0];
                string groupString = tc.CaptionPlural;
                if (Groups[groupString] != null)
                {
                    lvg = Groups[groupString];
                }
                else
                {
                    lvg = Groups.Add(groupString, groupString);
                }
            }

            if (lvg == null)
            {
                if (Groups[m_DefaultGroupCaption] != null)
                {
                    lvg = Groups[m_DefaultGroupCaption];
                }
                else
                {
                    lvg = Groups.Add(m_DefaultGroupCaption, m_DefaultGroupCaption);
                }
            }
            return lvg;
        }

        /// <summary>
        /// Groups by the path string the type description generates with an argument of -1; a null
        /// or empty path falls back to the DefaultGroupCaption group, so this method always yields
        /// a group.
        /// </summary>
        protected virtual ListViewGroup GetElementGroup(ILTComponent c)
        {
            ListViewGroup lvg = null;
            TypeDescription td = this.TypeDescriptor.GetTypeDescription(
                c, null, default(BriveVik.Drawing.Size), false);

            string o = td.GeneratePath(-1);
            if (!string.IsNullOrEmpty(o))
            {
                if (Groups[o] != null)
                {
                    lvg = Groups[o];
                }
                else
                {
                    lvg = Groups.Add(o, o);
                }
            }

            if (lvg == null)
            {
                if (Groups[m_DefaultGroupCaption] != null)
                {
                    lvg = Groups[m_DefaultGroupCaption];
                }
                else
                {
                    lvg = Groups.Add(m_DefaultGroupCaption, m_DefaultGroupCaption);
                }
            }
            return lvg;
        }

        /// <summary>
        /// Pairs a found component with the type it was searched for, so grouping uses the
        /// requested type rather than the component's runtime type.
        /// </summary>
        class _Entry
        {
            public ILTComponent Component { get; set; }
            public Type SelectionType { get; set; }
        }

        /// <summary>
        /// When true, components whose parent is a CompoundLayer are listed as that parent, once.
        /// </summary>
        bool m_bReturnCompoundLayerForHiddenContent = true;
        [DefaultValue(true)]
        public bool ReturnCompoundLayerForHiddenContent
        {
            get { return m_bReturnCompoundLayerForHiddenContent; }
            set
            {
                m_bReturnCompoundLayerForHiddenContent = value;
                Fill();
            }
        }

        /// <summary>
        /// Handles the entries in the given order; each accepted component becomes one item with
        /// its description caption, a blank second column, an icon and a group. After the loop the
        /// tile size is recomputed.
        /// </summary>
        private void InternalFill(IEnumerable<_Entry> entries)
        {
            foreach (_Entry e in entries)
            {
                ILTComponent c = e.Component;
                // A CompoundLayer's content is replaced by the layer itself; if the layer already
                // has an item (compared by reference) the entry is skipped, so two children of one
                // layer produce one item. The filters then see the layer, not the child.
                if (ReturnCompoundLayerForHiddenContent && c is WindowlessComponent && (((WindowlessComponent)c).Parent is WindowlessComponents.Special.Predefined.CompoundLayer))
                {
                    c = ((WindowlessComponent)c).Parent;
                    bool _already_there = false;
                    foreach (ListViewItem li in this.Items)
                    {
                        if (li.Tag == c)
                        {
                            _already_there = true;
                            break;
                        }
                    }
                    if (_already_there)
                    {
                        continue;
                    }
                }
                if (FireCanInsertObject(c))
                {
                    ILTComponent o = c;
                    // The description is requested at the image list's icon size, 32×32 unless
                    // scaled.
                    TypeDescription td = (TypeDescription)TypeDescriptor.GetTypeDescription(o, null, imageList1.ImageSize.FromGDI(), false);
                    ListViewItem lvi = new ListViewItem(td.Caption);
                    lvi.Tag = o;
                    lvi.SubItems.Add(" ");
                    Drawing.IImage icon = td.GetIcon(new IconProviderArgs(imageList1.ImageSize.FromGDI(), BackColor.FromGDI(), Drawing.Winforms.WinformsFactory.Default));
                    // Each icon is appended to the image list, so the list grows by one image per
                    // item; Fill clears the image list before refilling.
                    if (icon != null)
                    {
                        Drawing.IImage iimage = icon;
                        if (iimage != null)
                        {
                            imageList1.Images.Add(iimage.ToGDI());
                            lvi.ImageIndex = imageList1.Images.Count - 1;
                        }
                    }
                    else
                    {
                        // Without an icon from the description, a ToolboxBitmapAttribute on the
                        // component's class supplies the image; if neither yields one, the item
                        // keeps no image index.
                        Type type = o.GetType();
                        object[] attributes = type.GetCustomAttributes(typeof(ToolboxBitmapAttribute), false);
                        if (attributes != null && attributes.GetUpperBound(0) > -1)
                        {
                            ToolboxBitmapAttribute toolboxEntry = (ToolboxBitmapAttribute)attributes[0];
                            Image image = toolboxEntry.GetImage(o);
                            if (image != null)
                            {
                                imageList1.Images.Add(image);
                                lvi.ImageIndex = imageList1.Images.Count - 1;
                            }
                        }
                    }
                    // A non-null element group replaces the type group; since GetElementGroup in
                    // this class always returns a group, the type group only matters in overrides
                    // or when UsePath is false.
                    ListViewGroup lvg1 = this.GetGroup(e.SelectionType);
                    ListViewGroup lvg2 = m_UsePath ? this.GetElementGroup(c) : null;
                    if (lvg2 != null)
                    {
                        lvg1 = lvg2;
                    }
                    if (m_UseGroups && lvg1 != null)
                    {
                        lvi.Group = lvg1;
                    }
                    Items.Add(lvi);
                }
            }
            SelectTypedILTComponentControl_SizeChanged(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Passed to List.Sort; returns 0 when no comparer is set, though Fill sorts only when one
        /// is.
        /// </summary>
        private int SortEntries(_Entry e1, _Entry e2)
        {

            if (this.ObjectSort == null)
            {
                return 0;
            }
            else
            {
                return this.ObjectSort.Compare(e1.Component, e2.Component);
            }
        }

        /// <summary>
        /// Refills from scratch: remembers the selection, clears items, groups and images, queries
        /// the navigator once per type, sorts, builds items, restores the selection by equality and
        /// raises AfterFill. A component matching several types is listed once per matching type.
        /// </summary>
        public void Fill()
        {
            // Read before Items.Clear, because once the control has been shown the getter derives
            // the selection from the items.
            ILTComponent[] selectedObjects = this.SelectedObjects;
            Items.Clear();
            Groups.Clear();
            imageList1.Images.Clear();
            if (m_t == null)
            {
                return;
            }
            List<_Entry> all = new List<_Entry>();
            foreach (Type t in m_t)
            {
                // Each entry records the type it was searched for; a component matching two types
                // yields two entries.
                all.AddRange(m_nav.FindTypedObject(t, false).Select(_c => { return new _Entry() { Component = _c, SelectionType = t }; }));
            }

            if (this.ObjectSort != null)
            {
                all.Sort(this.SortEntries);
            }
            InternalFill(all);
            // Re-selects the items whose tags equal the remembered objects; objects no longer
            // found stay in the cache but select nothing.
            this.SelectedObjects = selectedObjects;
            this.FireAfterFill();
        }

        public void UpdateTileSize()
        {
            SelectTypedILTComponentControl_SizeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Makes each tile one row. Height is the image height plus 5, so 37 for 32-pixel images.
        /// Width is the client width minus 30, so a 400-pixel client gives 370-pixel tiles.
        /// Alignment is reset to Top afterwards.
        /// </summary>
        private void SelectTypedILTComponentControl_SizeChanged(object sender, System.EventArgs e)
        {
            Size ts = TileSize;
            ts.Height = imageList1.ImageSize.Height + 5;
            ts.Width = ClientSize.Width - 30;
            TileSize = ts;
            Alignment = ListViewAlignment.Top;
        }

        /// <summary>
        /// BeginUpdate and EndUpdate hold off redrawing while every item changes state; the finally
        /// block ends the update even if a handler throws.
        /// </summary>
        public void SelectAll(bool b)
        {
            BeginUpdate();
            try
            {
                foreach (ListViewItem r in Items)
                {
                    r.Selected = b;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Inverts each item's selection, so selected items become unselected and the others
        /// selected.
        /// </summary>
        public void ToggleAll()
        {
            BeginUpdate();
            try
            {
                foreach (ListViewItem r in Items)
                {
                    r.Selected = !r.Selected;
                }
            }
            finally
            {
                EndUpdate();
            }
        }
        #endregion

        /// <summary>
        /// Passes the same factor to the image list, whose ImageSize also sets the tile height.
        /// </summary>
        protected override void ScaleControl(SizeF factor,
           BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            imageList1.ScaleImageList(factor);
        }

        #region KeyDown

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Control && e.KeyCode == Keys.A && MultiSelect)
            {
                SelectAll(true);
            }
            else if (e.Control && e.KeyCode == Keys.D && MultiSelect)
            {
                SelectAll(false);
            }
            else if (e.Control && e.KeyCode == Keys.I && MultiSelect)
            {
                ToggleAll();
            }
        }

        #endregion

        #region Standard Code
        /// <summary>
        /// Besides disposing the designer container, this drops all AfterFill and CanInsertObject
        /// subscribers so the control no longer holds them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                this.AfterFill = null;
                this.CanInsertObject = null;
            }
            base.Dispose(disposing);
        }

        private ImageList imageList1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        /// <summary>
        /// Sets up one 32-bit, 32×32 image list for both large and small icons, two columns, tile
        /// view and a Resize hook that recomputes the tile size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.LargeImageList = this.imageList1;
            this.SmallImageList = this.imageList1;
            this.TileSize = new System.Drawing.Size(33, 33);
            this.View = System.Windows.Forms.View.Tile;
            this.Alignment = ListViewAlignment.Top;
            this.Resize += new System.EventHandler(SelectTypedILTComponentControl_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
