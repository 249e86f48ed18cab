/*
 * Implements a drop-down panel that lists the objects of DataSourceAsEnumerable in a tree, with
 * nodes built from each object's UITypeDescriptor description. DataRefresh rebuilds every node. It
 * places each object under category nodes, picks icons at a DPI-scaled size, and widens
 * DropDownWidth, up to 800, to fit the captions. The rebuild runs on Load through PrepareShow and
 * again whenever ImageSize changes. Selecting a tagged node raises FireSelectedItemChanged and
 * closes the drop-down. m_SuspendSelectionChange silences this while the tree is being rebuilt.
 * Items with a CustomPaint delegate switch the tree into owner drawing, where measuring and
 * painting are delegated back to the description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using Sm = BriveVik.Services;
using Crownwood.DotNetMagic.Controls;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Size = BriveVik.Drawing.Size;
using RectangleF = BriveVik.Drawing.RectangleF;

namespace BriveVik.Common.Controls.UIElements
{
	using SystemColors = System.Drawing.SystemColors;

    public class TypeDescriptionTreeView : DropDownControl
    {
        /// <summary>
        /// Shared by all instances. It serves as both the initial ImageSize and the value that
        /// ShouldSerializeImageSize and ResetImageSize treat as default.
        /// </summary>
        public static Size DefaultImageSize { get; set; } = new Size(16, 16);

        [DefaultValue(ExpandStyle.First)    ]
        public ExpandStyle          Expand     { get; set; }

        [ DefaultValue  (-1)    ]
        public int OverrideDropDownSkipCategories { get; set; }

        [ DefaultValue  (false) ]
        public bool UseAllCategories { get; set; }

        /// <summary>
        /// Set for the whole of DataRefresh, so node selections made while rebuilding do not fire
        /// or close the drop-down.
        /// </summary>
        protected  bool          m_SuspendSelectionChange;

        public override object SelectedItem
        {
            get {
                // The value is the Tag of whatever node is selected. Category nodes yield null, or
                // the object list they collect when UseAllCategories is on.
                return this.tree.SelectedNode == null
                    ? null
                    : this.tree.SelectedNode.Tag;
            }
            set {
                // The value is kept in the base as well, so a DataRefresh that runs later can
                // highlight it even when the tree does not hold it yet.
                base.SelectedItem = value;
                var node = FindNodeByTag(this.tree.Nodes, value, true);
                if (node != null)
                    node.Select();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if(DataSourceAsEnumerable == null)
                return;

            // Calculate the most appropriate size for the dropdown.
            var max                 =   0;
            foreach (var item in DataSourceAsEnumerable)
            {
                var description =   this.Descriptor.GetTypeDescription(item);
                // Only items with a custom measure take part. Plain captions are measured in
                // DataRefresh.
                if (description.CustomPaintMeasure != null)
                {
                    using(var g=tree.CreateGraphics())
                    {
                        var size        =   description.Measure(g.FromGDI(), tree.Font.FromGDI(),
                            new RectangleF(0, 0, this.DropDownWidth,    this.tree.MinimumNodeHeight));

                        max             =   Math.Max(max, (int)size.Width);
                    }
                }
            }

            // The width only grows here. Example: a widest measure of 500 gives 540, while 790
            // would give 830 and is capped to 800.
            if (DropDownWidth   <   max)
                DropDownWidth   =   Math.Min(max + 40, 800);
        }

        private bool ShouldSerializeImageSize()
        {
            return this.ImageSize != DefaultImageSize;
        }

        private void ResetImageSize ()
        {
            this.ImageSize          =   DefaultImageSize;
        }

        public Size ImageSize
        {
            get { return _imageSize; }
            set {
                // An equal size is ignored, so the costly rebuild only happens on a real change.
                if (this.ImageSize == value)
                    return;

                this._imageSize      = value;
                // Icons are produced at build time, so a new size needs a full rebuild of the
                // nodes.
                this.DataRefresh();
            }
        }

        private Size _imageSize     =   DefaultImageSize;

        [ DefaultValue  (false) ]
        public bool ShowItemTooltips
        {
            get    { return this.tree.Infotips;      }
            set    {
                // Both tooltip switches are set together, and the getter reports only Infotips.
                this.tree.Infotips      = value;
                this.tree.ForceInfotips = value;
            }
        }

        public TypeDescriptionTreeView()
        {
            // These match the DefaultValue attributes, so the designer does not serialize
            // untouched values.
            this.OverrideDropDownSkipCategories     =   -1;
            this.Expand             =   ExpandStyle.First;
            InitializeComponent();
        }

        private void TypeDescriptionTreeView_Load(object sender, EventArgs e)
        {
            // The tree is built only once here; a PrepareShow call before Load has already filled
            // it.
            if (this.Prepared == false)
                PrepareShow();

            // If the anchor point is positioned low on the screen then the
            // dropdown will have been flipped upside and not clickable. So we
            // force the focus onto the dropdown so that it can be closed.
            this.tree.Focus();
        }

        protected bool              Prepared { get; set; }

        public override void PrepareShow()
        {
            this.Prepared           =   true;
            this.DataRefresh();
        }

        public void DataRefresh()
        {
            // A refresh triggered after disposal, for example through ImageSize, does nothing.
            if (this.IsDisposed)
                return;

            this.m_SuspendSelectionChange   =   true;
            try
            {
                // Owner drawing is detached first and attached again below only if the new data
                // has a custom-painted item.
                DetachOwnerDraw();
                this.tree.Nodes.Clear();

                // Without data the tree stays empty; the finally block still clears the suspend
                // flag.
                if(DataSourceAsEnumerable == null)
                    return;

                // Tracks the longest plain caption, category captions included, to size the
                // drop-down. Custom-painted widths go into maxx instead.
                var longest_caption     =   String.Empty;
                Node selected_node      =   null ;

                int maxx                =   0;

                // Scale based on DPI
                var scaling             =   this.GetAutoScaleFactor().FromGDI();

                var imagelist           =   tree.ImageList;
                // An ImageList on the tree dictates the icon size. Otherwise ImageSize is scaled
                // by the control's auto-scale factor.
                var imagesize           =   imagelist == null ? this.ImageSize.Scale(scaling) : imagelist.ImageSize.FromGDI();
                // One set of icon arguments is shared by every category and item icon in this
                // pass.
                var args = new IconProviderArgs(imagesize, tree.BackColor.FromGDI(), WinformsFactory.Default);

                foreach (var item in this.DataSourceAsEnumerable)
                {
                    var description         =   this.Descriptor.GetTypeDescription(item);
                    if(this.OverrideDropDownSkipCategories > -1)
                        description.SkipCategoriesHint  =   this.OverrideDropDownSkipCategories;

                    Node root               =   null;

                    if (this.UseAllCategories
                    &&  description.Categories.Count    >   0
                    &&  description.ShowCategoriesHint)
                    {
                        var nodes           =   this.tree.Nodes;

                        // Each category is looked up by caption in the current level, created if
                        // missing, and then becomes the level for the next category. Example: an
                        // item with categories A, B lands in A/B, and a second item with A, C
                        // reuses A and adds C beside B.
                        for(int ic=0; ic<description.Categories.Count; ic++)
                        {
                            var value               =   description.Categories[ic].Caption;
                            if (value.Length > longest_caption.Length)
                                longest_caption         =   value;
                            root                =   FindNode(nodes, value);

                            if (root == null)
                            {
                                root            =   new Node (value);
                                root.Image      =   description.Categories[ic].GetIcon(args).ToGDI();
                                root.Tag        =   new List<object>();
                                nodes.Add(root);
                            }

                            ((List<object>)root.Tag).Add(item);
                            nodes           =   root.Nodes;
                        }
                    }
                    else if (description.Categories.Count   > 0
                        &&   description.ShowCategoriesHint
                        &&   description.SkipCategoriesHint > 0)
                    {
                        // Without UseAllCategories only the first category is used, and only when
                        // the skip hint is positive. These top-level nodes get no Tag.
                        var category        =   description.Categories[0];
                        if (category.Caption.Length > longest_caption.Length)
                            longest_caption     =   category.Caption;
                        root                    =   this.FindNode   (category.Caption);

                        if (root == null)
                        {
                            root                =   new Node        (category.Caption);
                            root.Image          =   category.GetIcon(args).ToGDI();
                            this.tree.Nodes.Add (root);
                        }
                    }

                    var caption             =   description.Caption;
                    if (description.Categories.Count    >   0)
                        caption             =   description.FullCaption;
                    var has_custompaint     =   description.CustomPaint != null;

                    if (caption.Length >    longest_caption.Length
                    && !has_custompaint)
                        longest_caption     =   caption;

                    var node                =   new Node(caption);
                    node.Tag                =   item;
                    node.Tooltip            =   description.ToolTipText;
                    if (!has_custompaint)
                    {
                        // Plain items get an icon. Custom-painted items are drawn by
                        // Tree_OwnerDrawNode, so they get none.
                        node.Image              =   description.GetIcon(args).ToGDI();
                    }
                    else
                    {
                        AttachOwnerDraw();

                        if (description.CustomPaintMeasure != null)
                        {
                            // Custom-painted widths are measured against the current DropDownWidth
                            // and the minimum node height. The widest one is kept in maxx.
                            using (var g = tree.CreateGraphics())
                            {
                                var max = description.Measure(g.FromGDI(), tree.Font.FromGDI(),
                                    new RectangleF(0, 0, this.DropDownWidth, this.tree.MinimumNodeHeight));
                                maxx = Math.Max(maxx, (int)max.Width);
                            }
                        }
                    }

                    if (root == null)
                    {
                        // Items without a category node all share one top-level node with an empty
                        // caption, created on first need.
                        root        = this.FindNode("");
                        if(root == null)
                        {
                            root        =   new Node(String.Empty);
                            this.tree.Nodes.Add(root);
                        }
                    }

                    // In the UseAllCategories case, root is the deepest category on the path at
                    // this point.
                    root.Nodes.Add(node);

                    // Matches by reference against the stored selection, since the tree's own
                    // selection was cleared. The matching node is colored like a selected one.
                    if(node.Tag == base.SelectedItem)
                    {
                        selected_node               =   node;
                        node.BackColor      =   SystemColors.Highlight;
                        node.ForeColor      =   SystemColors.HighlightText;
                    }
                }


                if (this.tree.Nodes.Count > 0)
                {
                    switch (Expand)
                    {
                    case ExpandStyle.All:
                        this.tree.ExpandAll     ();
                        break;
                    case ExpandStyle.First:
                        // The first top-level node is expanded only when there is no selected
                        // node. None and ShowPath expand nothing here.
                        if (selected_node == null)
                        {
                            // no node has yet been selected, so expand the first one
                            this.tree.Nodes[0].Expand();
                        }
                        break;
                    default:
                        break;
                    }

                    if (selected_node != null)
                        this.tree.EnsureDisplayed(selected_node, true, true);
                }

                using(var g=CreateGraphics())
                {
                    var size            =   g.MeasureString(longest_caption, tree.Font);
                    // The width covers both the longest plain caption and the widest
                    // custom-painted item. Example: 300 pixels gives a DropDownWidth of 340, and
                    // it never shrinks below the current width.
                    size.Width          =   Math.Max(size.Width, maxx);

                    if (DropDownWidth   <   size.Width)
                        DropDownWidth       =   Math.Min((int)size.Width + 40, 800);

                    tree.HorizontalScrollbar = ScrollVisibility.Auto;
                }

            }
            finally
            {
                this.m_SuspendSelectionChange = false;
            }
        }

        protected Node FindNode(String caption)
        {
            // Searches only the top-level nodes. The first exact caption match wins, so duplicate
            // captions share one node.
            return this.tree.Nodes
                .Cast<Node>()
                .Where(node => node.Text == caption)
                .FirstOrDefault();
        }

        private static Node FindNode(NodeCollection nodes, String caption)
        {
            return nodes
                .Cast<Node>()
                .Where(node => node.Text  == caption)
                .FirstOrDefault();
        }

        /// <summary>
        /// Depth-first search in node order that compares Tags by reference. It returns the first
        /// match, or null.
        /// </summary>
        private static Node FindNodeByTag(NodeCollection nodes, object tag, bool recursive)
        {
            foreach (Node node in nodes)
            {
                if (node.Tag == tag)
                    return node;

                if (recursive)
                {
                    Node innernode = FindNodeByTag(node.Nodes, tag, recursive);
                    if (innernode != null)
                        return innernode;
                }
            }

            return null;
        }

        private void tree_AfterSelectionChanged(object sender, EventArgs e)
        {
            // Untagged category nodes give a null item, so selecting them keeps the drop-down
            // open.
            if(SelectedItem != null && !m_SuspendSelectionChange)
            {
                FireSelectedItemChanged();
                Close();
            }
        }

        private void tree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The node is found from the vertical position alone, so a click anywhere on a row
            // hits that row's node.
            var node = tree.GetNodeAt(e.Y);
            if (node != null)
            {
                node.Select();

                // Selecting first may already fire the change and close the drop-down before
                // DoubleClick is raised.
                this.OnDoubleClick(e);
            }
        }

        private void tree_MouseClick(object sender, MouseEventArgs e)
        {
            Node node = tree.GetNodeAt(e.Y);
            if (node != null)
            {
                if (node.IsSelected)
                {
                    // Clicking the node that is already selected invokes the handler directly, so
                    // re-picking the current item still commits and closes.
                    tree_AfterSelectionChanged (sender, e);
                    return;
                }

                node.Select();
            }
        }

        private bool      _attachedOwnerDraw;

        private void AttachOwnerDraw()
        {
            // The flag keeps the handlers from being subscribed twice, which would paint and
            // measure each node twice.
            if(_attachedOwnerDraw)
                return;

            _attachedOwnerDraw      =   true;
            tree.OwnerDrawNode      +=  Tree_OwnerDrawNode;
            tree.OwnerDrawMeasureNode  += Tree_OwnerDrawMeasureNode;
        }

        private void DetachOwnerDraw()
        {
            if(!_attachedOwnerDraw)
                return;

            tree.OwnerDrawNode      -=  Tree_OwnerDrawNode;
            tree.OwnerDrawMeasureNode  -= Tree_OwnerDrawMeasureNode;
            _attachedOwnerDraw      =   false;
        }

        void Tree_OwnerDrawNode(object sender, NodeOwnerDrawArgs e)
        {
            // Untagged nodes, such as the single-category roots and the empty root, keep the
            // default drawing.
            if (e.Node?.Tag      == null)
                return;

            var description     =   this.Descriptor.GetTypeDescription(e.Node.Tag);
            if(description.CustomPaint == null)
                return;

            DrawTypeDescriptionArgs args = new BriveVik.Common.UIElements.DrawTypeDescriptionArgs();
            args.Graphics       =   e.Graphics.FromGDI();
            args.Font           = e.Font.FromGDI();
            args.Brush          = new BriveVik.Drawing.SolidBrush(e.ForeColor.FromGDI());
            args.Bounds         = (RectangleF)e.Bounds.FromGDI();
            args.BackColor      = e.BackColor.FromGDI();
            // Handled takes the delegate's result, so a false return lets the tree draw the node
            // itself.
            e.Handled           =   description.CustomPaint(description, e.Node.Tag, args);
        }

        void Tree_OwnerDrawMeasureNode(object sender, NodeOwnerDrawMeasureArgs e)
        {
            if (e.Node?.Tag      == null)
                return;

            var description     =   this.Descriptor.GetTypeDescription(e.Node.Tag);
            if(description       == null || description.CustomPaintMeasure == null)
                return;

            // The height bound is fixed at 30 pixels. Ceiling rounds up, so a measured width of
            // 120.3 becomes 121.
            var ret             =   description.Measure(e.Graphics.FromGDI(), e.Font.FromGDI(),
                new RectangleF(0, 0, e.MaxWidth, 30));
            e.MeasuredSize      =   System.Drawing.Size.Ceiling(ret.ToGDI());
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        public enum ExpandStyle
        {
            First,
            All,
            None,
            // Only the path to the selected node is opened.
            ShowPath,
            /// <summary>
            /// An alias that has the same value as First.
            /// </summary>
            CategoryFirstLevel = First
        };

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tree                           =   new Crownwood.DotNetMagic.Controls.TreeControl();
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.AutoEdit                  =   false;
            this.tree.BorderStyle               =   Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
            this.tree.BoxInsideColor            =   System.Drawing.SystemColors.MenuHighlight;
            this.tree.Dock                      =   System.Windows.Forms.DockStyle.Fill;
            this.tree.ExtendToRight             =   true;
            this.tree.FocusNode                 =   null;
            this.tree.GroupArrows               =   true;
            this.tree.GroupAutoAllocate         =   true;
            this.tree.GroupBackColor            =   System.Drawing.SystemColors.GradientInactiveCaption;
            this.tree.GroupBorderStyle          =   Crownwood.DotNetMagic.Controls.GroupBorderStyle.None;
            this.tree.GroupFont                 =   new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree.GroupGradientColoring     =   Crownwood.DotNetMagic.Controls.TreeGradientColoring.EntireGroup;
            this.tree.GroupHotBackColor         =   System.Drawing.SystemColors.GradientInactiveCaption;
            this.tree.GroupHotForeColor         =   System.Drawing.SystemColors.ControlText;
            this.tree.GroupSelectedBackColor    =   System.Drawing.SystemColors.GradientInactiveCaption;
            this.tree.GroupSelectedForeColor    =   System.Drawing.SystemColors.ControlText;
            this.tree.GroupSelectedNoFocusBackColor=System.Drawing.SystemColors.GradientInactiveCaption;
            this.tree.GroupTextRenderingHint    =   System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.tree.HorizontalScrollbar       =   Crownwood.DotNetMagic.Controls.ScrollVisibility.None;
            this.tree.HotBackColor              =   System.Drawing.SystemColors.Highlight;
            this.tree.HotForeColor              =   System.Drawing.SystemColors.HighlightText;
            this.tree.Infotips                  =   false;
            this.tree.LabelEdit                 =   false;
            this.tree.LineVisibility            =   Crownwood.DotNetMagic.Controls.LineBoxVisibility.None;
            this.tree.Location                  =   new System.Drawing.Point(0, 0);
            this.tree.MouseWheelUnits           =   5;
            this.tree.Name                      =   "tree";
            this.tree.SelectedNode              =   null;
            this.tree.SelectedNoFocusBackColor  =   System.Drawing.SystemColors.Highlight;
            this.tree.SelectMode                =   Crownwood.DotNetMagic.Controls.SelectMode.SingleSticky;
            this.tree.Size                      =   new System.Drawing.Size(396, 284);
            this.tree.TabIndex                  =   0;
            this.tree.ViewControllers           =   Crownwood.DotNetMagic.Controls.ViewControllers.Navigator;
            this.tree.AfterSelectionChanged     +=  new System.EventHandler(this.tree_AfterSelectionChanged);
            this.tree.MouseClick                +=  new System.Windows.Forms.MouseEventHandler(this.tree_MouseClick);
            this.tree.MouseDoubleClick          +=  new System.Windows.Forms.MouseEventHandler(this.tree_MouseDoubleClick);
            // 
            // TypeDescriptionTreeView
            // 
            this.AutoScaleDimensions            =   new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode                  =   System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add                   (this.tree);
            this.Name                           =   "TypeDescriptionTreeView";
            this.Size                           =   new System.Drawing.Size(396, 284);
            this.Load                           +=  new System.EventHandler(this.TypeDescriptionTreeView_Load);
            this.ResumeLayout                   (false);
        }
         #endregion

         /// <summary>
         /// Protected so that derived drop-downs can reach the hosted tree directly.
         /// </summary>
         protected  Crownwood.DotNetMagic.Controls.TreeControl tree;
        private System.ComponentModel.IContainer components;
    }
}
