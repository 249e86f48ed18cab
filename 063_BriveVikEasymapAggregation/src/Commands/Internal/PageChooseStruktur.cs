using System;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.WinApi;
using BriveVik.Easymap.App.ControlUI;

using System.ComponentModel;
using BriveVik.Maps.Aggregation.UI;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    public class PageChooseStruktur : WizardPage
    {
        #region Member variables.

        public System.Predicate<IDynamicGeographicStructure> m_filter;
        private EMDocument m_doc;

        private System.ComponentModel.IContainer components;
        private AggregationStructuresExplorer structureExplorer1;

        /// <summary>
        /// Counter starts above zero so events raised while the constructor runs see the page as
        /// initializing; it drops to 0 once construction ends.
        /// </summary>
        private int m_nInitializing = 1;

        #endregion


        #region CTOR

        public PageChooseStruktur()
        {
            ++m_nInitializing;
            InitializeComponent();

            this.structureExplorer1.AfterSelect += structureExplorer1_AfterSelect;
            this.ValidatingPage += PageChooseStruktur_ValidatingPage;
            ValidatePage(false);

            m_nInitializing = 0;
        }

        /// <summary>
        /// Both Next and Finish need a selection that also passes the current Filter.
        /// </summary>
        private void PageChooseStruktur_ValidatingPage(object sender, CancelEventArgs e)
        {
            var ost = this.Struktur;
            bool b = ost != null && (Filter == null || Filter(ost));
            this.CanNext = b;
            this.CanFinish = b;
        }

        #endregion


        #region Properties

        public bool FinishAtSelect { get; set; }

        /// <summary>
        /// Get or sets whether the user can rename aggregtation structures
        /// just in this wizard page.
        /// </summary>
        public bool AllowRenameStructures
        {
            get { return this.structureExplorer1.LabelEdit; }
            set { this.structureExplorer1.LabelEdit = value; }
        }




        /// <summary>
        /// Every selection revalidates, but only a mouse selection can beep or finish the wizard,
        /// so keyboard navigation or programmatic selection never closes it.
        /// </summary>
        private void structureExplorer1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ValidatePage(false);

            if (e.Action != TreeViewAction.ByMouse) return;

            // A mouse pick of a structure rejected by the filter only beeps and keeps the wizard
            // open.
            if (!this.CanFinish)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.IconHand);
                return;
            }

            if (FinishAtSelect)
            {
                this.ParentWizard.GoFinish();
            }
        }

        /// <summary>
        /// A double-click finishes without checking the filter; CanFinish is not consulted here.
        /// </summary>
        private void structureExplorer1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            this.ParentWizard.GoFinish();
        }



        /// <summary>
        /// Gets or sets a Predicate that determines which structures can be
        /// selected or displayed in the page. Changing this property
        /// causes a refresh of the UI.
        /// </summary>
        /// <example>
        /// <code>
        /// pageChooseStruktur.Filter = (dgo => !dgo.Reference.UseRowMapping);
        /// </code>
        /// </example>
        public System.Predicate<IDynamicGeographicStructure> Filter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                RefillTree();
            }
        }

        /// <summary>
        /// Gets or sets the document containing the strucures to be shown
        /// and eventually selected in this page. Changing this property
        /// causes a refresh of the UI.
        /// </summary>
        public EMDocument Document
        {
            get { return m_doc; }
            set
            {
                m_doc = value;
                RefillTree();
            }
        }

        /// <summary>
        /// Gets or sets the descriptor used to calculate items and icons for the treeview
        /// </summary>
        public UITypeDescriptor Descriptor
        {
            get { return structureExplorer1.Descriptor; }
            set
            {
                this.structureExplorer1.Descriptor = value;
                RefillTree();
            }
        }


        /// <summary>
        /// Called internally to calculate the contents of the tree
        /// </summary>
        private System.Collections.Generic.IEnumerable<BriveVik.Maps.Providers.IGeographicStructure> 
            TreeItemsNonDistinct
        {
            get
            {
                foreach (ILTComponent comp in this.Document.AggregationStructureManager.Items)
                {
                    if (comp.IsNullOrDeleted()) continue;
                    var ast = comp as BriveVik.Maps.Providers.IGeographicStructure;
                    if (ast == null) continue;
                    yield return ast;
                }
            }
        }

        /// <summary>
        /// Refills the tree with structures owned by the given document
        /// </summary>
        private void RefillTree()
        {
            // Nodes are cleared before the null check so that setting Document to null leaves an
            // empty tree.
            this.structureExplorer1.Nodes.Clear();

            if (this.Document == null) return;
            m_nInitializing ++;


            // The same structure can appear more than once in the manager's items, so duplicates
            // are removed before filling.
            structureExplorer1.Fill(TreeItemsNonDistinct.Distinct());
            // Non-matching structures stay visible but greyed; disabling is detected later only by
            // the node's ForeColor.
            FilterNodes(this.structureExplorer1.Nodes);

            m_nInitializing --;
            ValidatePage(false);
        }


        /// <summary>
        /// Returns whether the node is disabled (i.e. whether the selected structure
        /// does not match the filter)
        /// </summary>
        private bool IsDisabled(System.Windows.Forms.TreeNode tn)
        {
            // The grey fore colour is the only marker of a disabled node, so it must not be used
            // for anything else.
            return tn.ForeColor == System.Drawing.SystemColors.GrayText;
        }

        /// <summary>
        /// Disables the node (i.e. selects a gray palette because
        /// the selected structure does not match the filter)
        /// </summary>
        private void DisableNode(System.Windows.Forms.TreeNode tn)
        {
            tn.ForeColor = System.Drawing.SystemColors.GrayText;

            // A grey copy of the icon is appended rather than replacing the shared image, since
            // other nodes may use the same index; each refill therefore grows the ImageList.
            if (tn.ImageIndex >= 0)
            {
                // ImageList returns a copy of the image, so greying it leaves the original entry
                // untouched.
                var bmp = tn.TreeView.ImageList.Images[tn.ImageIndex] as System.Drawing.Bitmap;
                if (bmp != null)
                {
                    bmp = BriveVik.Common.Graphics.BitmapHelper.BitmapHelper.ToGreyscaleBitmap(bmp.FromGDI(), WinformsFactory.Default).ToGDI();
                    tn.TreeView.ImageList.Images.Add(bmp);
                    tn.ImageIndex = tn.TreeView.ImageList.Images.Count - 1;
                    tn.SelectedImageIndex = tn.ImageIndex;
                }
            }
        }


        /// <summary>
        /// Gets the number of nodes that are enabled
        /// </summary>
        public int EnabledNodeCount
        {
            get
            {
                int c = 0;
                foreach (var tn in this.structureExplorer1.AllNodesRecursive())
                {
                    if (!IsDisabled(tn)) ++c;
                }
                return c;
            }
        }


        /// <summary>
        /// Disables all node that don't match the filter property.
        /// </summary>
        private void FilterNodes(System.Windows.Forms.TreeNodeCollection tnc)
        {
            foreach (System.Windows.Forms.TreeNode tn in tnc)
            {
                var dgo = tn.Tag as IDynamicGeographicStructure;
                // A null Filter accepts everything; the Tag may be null or of another type and is
                // passed on as is.
                if (Filter != null && !Filter(dgo))
                    DisableNode(tn);

                // Children are filtered independently, so an enabled child can sit under a
                // disabled parent.
                FilterNodes(tn.Nodes);
            }
        }


        /// <summary>
        /// Gets or sets the currently selected geometric structure
        /// </summary>
        public IDynamicGeographicStructure Struktur
        {
            get { return this.structureExplorer1.SelectedStructure; }
            set { this.structureExplorer1.SelectedStructure = value; }
        }

        #endregion


        #region Main worker functions

        /// <summary>
        /// Shows a modal dialog that allows the user to select a structure
        /// using by showing a wizard page with a tree view.
        /// </summary>
        public static BriveVik.Maps.Aggregation.Physical.IDynamicGeographicStructure
            AskStructure(System.Windows.Forms.IWin32Window owner, 
            EMDocument doc, System.Predicate<IDynamicGeographicStructure> filter)
        {
            using (var dlg = new WizardDialog())
            {
            dlg.WizardMode = WizardModes.Modal;

            var page = new PageChooseStruktur();
            // Filter is set after Document, so the tree is filled twice; the final fill applies
            // the filter.
            page.Document = doc;
            page.Filter = filter;
            dlg.Pages.Add(page);

            if (dlg.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
                return null;

            return page.Struktur;
            }
        }
        #endregion


        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseStruktur));
            this.structureExplorer1 = new BriveVik.Maps.Aggregation.UI.AggregationStructuresExplorer(this.components);
            this.SuspendLayout();
            // 
            // structureExplorer1
            // 
            resources.ApplyResources(this.structureExplorer1, "structureExplorer1");
            this.structureExplorer1.AllowDrop = true;
            this.structureExplorer1.Caption = "";
            this.structureExplorer1.Deleted = false;
            this.structureExplorer1.HideSelection = false;
            this.structureExplorer1.LabelEdit = true;
            this.structureExplorer1.Name = "structureExplorer1";
            this.structureExplorer1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.structureExplorer1_NodeMouseDoubleClick);
            // 
            // PageChooseStruktur
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.structureExplorer1);
            this.Name = "PageChooseStruktur";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
