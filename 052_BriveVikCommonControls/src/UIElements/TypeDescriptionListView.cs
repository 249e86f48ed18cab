/*
 * Shows the objects of an enumerable as list items, each built from the description that a
 * UITypeDescriptor returns for the object: caption, tooltip, optional group and icon. Assigning
 * DataSource runs Fill at once, which empties the list through BeforeFill and then calls
 * InsertItem for each object. During a fill, icons are gathered in batch lists and handed to the
 * image lists in one step at the end. After filling, AfterFill is raised, the first item gets
 * selected if nothing is, and the tile size is fitted to the client width. Descriptor and the
 * layout flags are read only while items are inserted, so they must be set before DataSource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;
using System.ComponentModel;
using DescriptionEventArgs = BriveVik.Common.UIElements.TypeDescriptionEventArgs<BriveVik.Common.ComponentModel.ILTComponent>;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionListView : ListView
    {
        /// <summary>
        /// MultiSelect is set before InitializeComponent, which sets it again. A GroupDepth of -1
        /// never counts down to zero in GetGroup, so groups then use the full category path.
        /// </summary>
        public TypeDescriptionListView()
        {
            MultiSelect = false;
            InitializeComponent();
            Descriptor = UITypeDescriptor.Default;           
            GroupDepth = -1;
        }

        /// <summary>
        /// Image lists are rescaled only when the width is part of the scaling. The designer
        /// assigns the same imageList1 as both large and small list, so the reference check keeps
        /// that shared list from being scaled twice.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if ((specified & System.Windows.Forms.BoundsSpecified.Width) == BoundsSpecified.Width)
            {
                if (SmallImageList != null)
                    HighDPIExtensionMethods.ScaleImageList(SmallImageList, factor);
                if (LargeImageList != null)
                    if ((object)LargeImageList != (object)SmallImageList)
                        HighDPIExtensionMethods.ScaleImageList(LargeImageList, factor);
            }

            HighDPIExtensionMethods.ScaleControl(this, factor);
        }

        #region Line overriding some unwanted designer properties, don't do this a home :)
        /// <summary>
        /// Each of these shadows only forwards to the ListView property. The attributes exist so
        /// the designer uses this control's defaults or does not write these values out, since the
        /// constructor sets them itself.
        /// </summary>
        [DefaultValue(false)]
        public new bool MultiSelect
        {
            get { return base.MultiSelect; }
            set { base.MultiSelect = value; }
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
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Drawing.Size TileSize
        {
            get { return base.TileSize; }
            set { base.TileSize = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new View View
        {
            get { return base.View; }
            set { base.View = value; }
        }
        [DefaultValue(ListViewAlignment.Top)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ListViewAlignment Alignment
        {
            get { return base.Alignment; }
            set { base.Alignment = value; }
        }
        #endregion

        #region Public API
        /// <summary>
        /// Held as a plain IEnumerable and walked once per Fill, so the source has to allow being
        /// enumerated again on each refill.
        /// </summary>
        private System.Collections.IEnumerable m_DataSource;
        /// <summary>
        /// Gets or sets the source binding
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.IEnumerable DataSource
        {
            get { return m_DataSource; }
            // Any assignment refills at once, including assigning the same source again. Null
            // leaves the list empty.
            set 
            {
                m_DataSource = value;
                Fill();
            }
        }

        /// <summary>
        /// Gets or sets the descriptor that is used to fill the list view.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor { get; set; }

        /// <summary>
        /// UsePath, UseGroups, GroupDepth and SkipCategories are read only while items are
        /// inserted. Changing them has no visible effect until DataSource is assigned again.
        /// </summary>
        private bool m_UsePath = true;
        /// <summary>
        /// Gets or sets a value indicating whether the path of the item
        /// using the descriptor category system will be used as main text.
        /// </summary>
        [DefaultValue(true)]
        public bool UsePath
        {
            get { return m_UsePath; }
            set { m_UsePath = value; }
        }

        private bool m_UseGroups = true;
        /// <summary>
        /// Gets or sets a value used to indicate if the items are organized into groups.
        /// </summary>
        [DefaultValue(true)]
        public bool UseGroups
        {
            get { return m_UseGroups; }
            set { m_UseGroups = value; }
        }

        /// <summary>
        /// If not negative, this is the depth at which the items are organized
        /// into groups.
        /// </summary>
        [DefaultValue(-1)]
        public int GroupDepth { get; set; }

        /// <summary>
        /// If greater then zero, the number of the categories that will not be
        /// displayed in the item path.
        /// </summary>
        [DefaultValue(0)]
        public int SkipCategories { get; set; }

        /// <summary>
        /// The Selected Object (Items[0].Tag) or null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject
        {
            // If nothing is selected but the list holds exactly one item, that item's Tag is
            // returned. Two or more items with no selection give null.
            get
            {
                if (SelectedItems.Count > 0)
                    return SelectedItems[0].Tag;
                if (Items.Count == 1)
                    return Items[0].Tag;
                return null;
            }
        }
        
        /// <summary>
        /// Gets the selected objects.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<object> SelectedObjects
        {
            // Evaluated lazily, so the selection is read while the caller enumerates, not when the
            // property is read.
            get
            {
                foreach (ListViewItem item in SelectedItems)
                    yield return item.Tag;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs after the list view is filled.
        /// </summary>
        public event EventHandler AfterFill;
        /// <summary>
        /// Handlers run before the automatic selection, so during AfterFill SelectedItems may still
        /// be empty.
        /// </summary>
        private void FireAfterFill()
        {
            if (AfterFill != null)
                AfterFill(this, EventArgs.Empty);
            // This selection raises SelectedIndexChanged, which is how TypeDescriptionTabbedList
            // picks up the first item after a fill.
            if (SelectedItems.Count <= 0 && Items.Count > 0)
                Items[0].Selected = true;           
        }
        #endregion

        #region Some methods for specialized listviews
        /// <summary>
        /// Builds the group key by joining category captions with "/". The depth counter stops the
        /// loop once GroupDepth captions have been taken. Example: categories A, B, C with
        /// GroupDepth 2 give "A/B". With -1 or 0 the counter never reaches zero, so "A/B/C" is
        /// used. An object without categories goes into a group keyed "".
        /// </summary>
        protected ListViewGroup GetGroup(TypeDescription desc)
        {
            if (!UseGroups) return null;
            string path = "";
            int depth = GroupDepth;
            foreach (TypeDescription category in desc.Categories)
            {
                if (!string.IsNullOrEmpty(path))
                    path += "/";
                path += category.Caption;
                depth--;
                if (depth == 0) break;
            }
            // Group key and header are the same string, so objects sharing the path reuse one
            // group.
            if (Groups[path] == null)
                return Groups.Add(path, path);
            return Groups[path];
        }

        /// <summary>
        /// The skip count is handed to GenerateFullCaption. When grouping by a positive depth,
        /// GroupDepth replaces SkipCategories, so the categories shown as the group header are the
        /// same count as those skipped. Example: GroupDepth 2 with SkipCategories 0 passes 2.
        /// </summary>
        protected string GetCaption(TypeDescription desc)
        {
            if (!UsePath) return desc.Caption;
            int skipCategoryCount = SkipCategories;
            if (UseGroups && GroupDepth > 0)
                skipCategoryCount = GroupDepth;
            return desc.GenerateFullCaption(skipCategoryCount);
        }

        /// <summary>
        /// This method will be invoked before the Fill method.
        /// Overwrite this method to fit the ListView to your needs.
        /// Don't forget to call this version of the method!
        /// </summary>
        protected virtual void BeforeFill()
        {
            Items.Clear();
            Groups.Clear();
            // Emptying the image lists here is what lets InsertItem use positions in the batch
            // list as final image indexes after EndBatchInsertImages appends them.
            if(LargeImageList!=null)
                LargeImageList.Images.Clear();
            if(SmallImageList!=null)
                SmallImageList.Images.Clear();
        }

        /// <summary>
        /// Gets the preferred size for images in this list.
        /// </summary>
        protected virtual Size PreferredImageSize
        {
            // Passed to the descriptor when each item's description is requested. Derived views
            // override it to ask for other sizes.
            get { return new Size(32, 32); }
        }

        /// <summary>
        /// Non-null only between BeginBatchInsertImages and EndBatchInsertImages. InsertItem checks
        /// them to choose between collecting an icon and adding it directly.
        /// </summary>
        List<Image> _batchLargeImages;
        List<Image> _batchSmallImages;

        /// <summary>
        /// Opening a batch while one is already open throws, so a fill started from inside another
        /// fill's item insertion fails here instead of mixing the two batches.
        /// </summary>
        private void BeginBatchInsertImages()
        {
            if (_batchLargeImages != null || _batchSmallImages != null)
                throw new InvalidOperationException();
            _batchLargeImages = new List<Image>();
            _batchSmallImages = new List<Image>();
        }

        private void EndBatchInsertImages()
        {
            if (_batchLargeImages == null || _batchSmallImages == null)
                throw new InvalidOperationException();
            // Both lists get their collected images in one AddRange each. The fields are then
            // reset, so InsertItem calls outside a fill add images one at a time.
            LargeImageList.Images.AddRange(_batchLargeImages.ToArray());
            SmallImageList.Images.AddRange(_batchSmallImages.ToArray());
            _batchLargeImages = null;
            _batchSmallImages = null;
        }

        /// <summary>
        /// Inserts the item. Overwrite this if you don't like the behavior.
        /// </summary>
        /// <param name="obj">The object</param>
        /// <returns>Returns the inserted ListViewItem</returns>
        protected virtual ListViewItem InsertItem(object obj)
        {
            // With a null Descriptor, or when the descriptor returns no description, the object is
            // skipped and null is returned.
            var desc = Descriptor?.GetTypeDescription(obj, null, PreferredImageSize.FromGDI(), false);
            if (desc == null) return null;
            ListViewGroup g = GetGroup(desc);

            string text = GetCaption(desc);
            ListViewItem item = new ListViewItem(text);

            item.Tag = obj;
            // Fills the second column so every item has one subitem per designer column.
            item.SubItems.Add(" ");
            item.Group = g;
            item.ToolTipText = desc.ToolTipText;

            // An icon is requested only when the description has an icon provider and the list
            // exists. Otherwise the item keeps the default ImageIndex.
            if(desc.IconProvider != null && LargeImageList!=null)
            {
                var icon = desc.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(LargeImageList.ImageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default));
                if (icon != null)
                {
                    if (_batchLargeImages != null)
                    {
                        _batchLargeImages.Add(icon.ToGDI());
                        // Because BeforeFill emptied the image list, the Nth collected icon ends
                        // up at index N-1 after the batch is added. Example: the third icon gets
                        // ImageIndex 2.
                        item.ImageIndex = _batchLargeImages.Count - 1;
                    }
                    else
                    {
                        LargeImageList.Images.Add(icon.ToGDI());
                        item.ImageIndex = LargeImageList.Images.Count - 1;
                    }

                }
            }

            // No index is set for the small icon. The item's ImageIndex comes only from the
            // large-list step above.
            if (desc.IconProvider != null && SmallImageList != null)
            {
                var icon = desc.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(SmallImageList.ImageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default));
                if (icon != null)
                {
                    if (_batchSmallImages != null)
                        _batchSmallImages.Add(icon.ToGDI());
                    else
                        SmallImageList.Images.Add(icon.ToGDI());
                }
            }
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// The batch is closed in finally so the batch fields are reset even when an item throws.
        /// Icons gathered up to that point are still added to the image lists.
        /// </summary>
        protected void Fill()
        {
            BeforeFill();
            // A null source ends after clearing, so AfterFill is not raised and the tile size is
            // not recomputed.
            if (DataSource == null) return;
            BeginBatchInsertImages();
            try
            {
                foreach (var item in DataSource)
                    InsertItem(item);
            }
            finally
            {
                EndBatchInsertImages();
            }
            FireAfterFill();
            // Recomputes the tile size now, because the number of items may have changed while the
            // control size did not.
            SelectTypedILTComponentControl_SizeChanged(null, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Tiles take the full client width minus 35 pixels and the image height of imageList1 plus
        /// 5. Example: a 400-pixel-wide client with 32-pixel images gives 365 × 37 tiles. Attached
        /// to Resize in InitializeComponent.
        /// </summary>
        private void SelectTypedILTComponentControl_SizeChanged(object sender, EventArgs e)
        {
            Size size = TileSize;
            size.Height = imageList1.ImageSize.Height + 5;
            size.Width = this.ClientSize.Width - 35;
            TileSize = size;
        }

        public void UpdateTileSize()
        {
            SelectTypedILTComponentControl_SizeChanged(this, EventArgs.Empty);
        }

        #region IDisposable Members

        /// <summary>
        /// AfterFill is cleared first, so the refill below does not reach outside handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            AfterFill = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Setting DataSource to null goes through its setter, so Fill runs once more and
            // empties items, groups and image lists before the references are dropped.
            DataSource = null;
            Descriptor = null;
        }

    	#endregion

        #region Vom Designer generierter Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One 32-pixel, 32-bit list that InitializeComponent assigns as both LargeImageList and
        /// SmallImageList.
        /// </summary>
        private ImageList imageList1;
        /// <summary>
        /// Two columns, matching the caption and the " " subitem that InsertItem adds to every
        /// item.
        /// </summary>
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;


        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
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

            // 
            // TypeDescriptionListView
            //
            this.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.LargeImageList = this.imageList1;
            this.MultiSelect = false;
            this.SmallImageList = this.imageList1;
            this.TileSize = new System.Drawing.Size(500, 33);
            this.View = View.Tile;
            this.Alignment = ListViewAlignment.Top;
            this.Resize += new EventHandler(SelectTypedILTComponentControl_SizeChanged);

            this.ResumeLayout(false);

        }
        #endregion
    }
}
