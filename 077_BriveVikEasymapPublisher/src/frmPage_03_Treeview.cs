/*
 * Shows the workbook model being published as a tree next to a property grid, and lets the user
 * reorder layers, move them into or out of the base layer, copy one property value to other nodes,
 * and reset parts of the model. On activation the page builds or migrates `CurrentWbInfoModel` on
 * the shared `CurrentEVAccess` and then rebuilds the tree from it. Each tree node carries its
 * model object in `Tag`, and nodes are found again by the model's `Name`, compared without regard
 * to case. Every move changes the model list first and then makes the tree follow it. Model
 * property changes update node text and icons through `root_PropertyChanged`, which is attached
 * when the tree is built and detached when the page is left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Easymap.Publisher.Args;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Easymap.Publisher.Properties;
using EasyView.WorkbookInfo;
using Point = System.Drawing.Point;
using SystemColors = System.Drawing.SystemColors;
using SizeF = System.Drawing.SizeF;
using ChoosePublishType = BriveVik.Easymap.Publisher.Model.ChoosePublishType;

namespace BriveVik.Easymap.Publisher
{
    public partial class frmPage_03_Treeview : WizardPage
    {
        /// <summary>
        /// `InitializeComponent` has to run first, because `SetImageList` and the grid event hookup
        /// use the controls it creates.
        /// </summary>
        public frmPage_03_Treeview()
        {
            InitializeComponent();
            // Swaps the designer's icons for images rendered against the tree's current background
            // colour.
            SetImageList();
            // Any change of the edited grid item re-evaluates whether the transfer-values toolbar
            // button is enabled.
            propertyGrid.SettingsGrid.EditedGridItemChanged += propertyGrid_SelectedGridItemChanged;
            propertyGrid.BorderStyle = BorderStyle.FixedSingle;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Puts the splitter between property names and values at half the grid's width. Doing
            // it in `OnLoad` means the width is already set.
            propertyGrid.SettingsGrid.SliderValue = propertyGrid.SettingsGrid.Width/2;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            // The tree is scaled by the same factor as the page, so it matches the rest of the
            // scaled layout.
            tvElements.ScaleControl(factor);
        }

        /// <summary>
        /// Replaces the designer-stored images with bitmaps rendered at the image list's size on
        /// the tree's `BackColor`. The keys must stay the same strings that `GetTreeNodeImageKey`
        /// and the context menu use, because nodes and menu items refer to images only by key.
        /// `Upload_NotSupported` is not removed and keeps its designer image.
        /// </summary>
        private void SetImageList()
        {
            // Each key is removed before it is added again, so every key maps to exactly one
            // image.
            imgList.Images.RemoveByKey("Upload_None");
            imgList.Images.RemoveByKey("Upload_No");
            imgList.Images.RemoveByKey("Upload_Yes");
            imgList.Images.RemoveByKey("Upload_YesNotVisible");

            imgList.Images.RemoveByKey("TreeView_MoveUp");
            imgList.Images.RemoveByKey("TreeView_MoveDown");

            // All bitmaps take the tree's background colour, so the icons blend with the tree when
            // drawn.
            Bitmap bmBtnUp = Common.Resources.Nach_Oben.ToXamlBitmap("TreeView_MoveUp", imgList.ImageSize,
                tvElements.BackColor);
            Bitmap bmBtnDown = Common.Resources.Nach_Unten.ToXamlBitmap("TreeView_MoveDown", imgList.ImageSize,
                tvElements.BackColor);
            Bitmap bmNone = Properties.Resources.Multiple_Layers.ToXamlBitmap("Upload_None", imgList.ImageSize,
                tvElements.BackColor);
            Bitmap bmNo = Properties.Resources.Ebene_nicht_verfuegbar.ToXamlBitmap("Upload_No", imgList.ImageSize,
                tvElements.BackColor);
            Bitmap bmYes = Properties.Resources.Ebene_verfuegbar_sichtbar.ToXamlBitmap("Upload_Yes", imgList.ImageSize,
                tvElements.BackColor);
            Bitmap bmYesNoVisble = Properties.Resources.Ebene_verfuegbar_nicht_sichtbar.ToXamlBitmap("Upload_YesNotVisible",
                imgList.ImageSize, tvElements.BackColor);

            // Position in the list does not matter after this, because lookups go by key and not
            // by index.
            imgList.Images.Add("Upload_No", bmNo);
            imgList.Images.Add("Upload_Yes", bmYes);
            imgList.Images.Add("Upload_YesNotVisible", bmYesNoVisble);
            imgList.Images.Add("Upload_None", bmNone);

            imgList.Images.Add("TreeView_MoveUp", bmBtnUp);
            imgList.Images.Add("TreeView_MoveDown", bmBtnDown);
        }

        /// <summary>
        /// Set by the owning wizard. Almost every handler reads `Wizard.CurrentEVAccess`, so it
        /// must be assigned before the page is activated.
        /// </summary>
        public frmWizard Wizard { get; set; }

        /// <summary>
        /// Makes sure the upload progress handler calls `CancelAsync` only once, however many
        /// progress events arrive after a cancel request.
        /// </summary>
        bool cancelled;

        /// <summary>
        /// Runs each time the page is shown. It checks quotas, creates the model on first use,
        /// migrates settings from an existing server workbook once in Replace or Copy mode, and
        /// then rebuilds the tree.
        /// </summary>
        private void frmPage_03_Treeview_PageActivating(object sender, EventArgs e)
        {
            // The Next button is enabled only when debug mode is on.
            CanNext = Management.IsDebugMode;
            // The wait indicator is disposed when the block ends, including when it ends with an
            // exception.
            using (new PleaseWait(ParentWizard))
            {
                Wizard.CurrentEVAccess.CheckWorkbookQuotas();

                // The model is created only when none exists, so edits made on earlier visits to
                // this page survive going back and forth in the wizard.
                if (Wizard.CurrentEVAccess.CurrentWbInfoModel == null)
                {
                    string copyright = "";
                    if(Wizard.CurrentEVAccess.Workbook!= null)
                    {
                        copyright = Wizard.CurrentEVAccess.Workbook.Copyright;
                    }
                    WorkbookInfoModel wbModel = Wizard.CurrentEVAccess.SurrogateSettings.GenerateSurrogates(
                            Wizard.CurrentEVAccess.Document,
                            Wizard.CurrentEVAccess,
                            System.Web.HttpUtility.HtmlDecode(copyright));
                    Wizard.CurrentEVAccess.CurrentWbInfoModel = wbModel;
                    // A separate clone is kept as the baseline for "reset order". It is taken only
                    // when the model is first created here.
                    Wizard.CurrentEVAccess.CurrentWbInfoModelBackUp =
                        Wizard.CurrentEVAccess.SurrogateSettings.CloneSurrogates(wbModel);
                }

                // Migration applies only when an existing workbook is replaced or copied.
                if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace ||
                    Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
                {
                    // `IsWorkbookMigrated` stops the stored workbook info from being merged again
                    // on later activations.
                    if (Wizard.CurrentEVAccess.WorkbookEntry != null &&
                        Wizard.CurrentEVAccess.WorkbookEntry.WorkbookInfo != null && !Wizard.CurrentEVAccess.IsWorkbookMigrated)
                    {
                        Wizard.CurrentEVAccess.SurrogateSettings.MigrateWorkbookInfoXML(
                            Wizard.CurrentEVAccess.CurrentWbInfoModel,
                            Wizard.CurrentEVAccess.WorkbookEntry.WorkbookInfo);
                        Wizard.CurrentEVAccess.IsWorkbookMigrated = true;

                        // Assumes every direct child of the root model is a `ViewModel`. `Cast`
                        // throws `InvalidCastException` when it reaches any other element.
                        IEnumerable<ViewModel> viewModels = ((IEnumerable<object>) Wizard.CurrentEVAccess.CurrentWbInfoModel.Childs).Cast<ViewModel>();
                        foreach (ViewModel viewModel in viewModels)
                        {
                            if (!string.IsNullOrEmpty(viewModel.LogoMigrated))
                            {
                                IImage matchingLogo = Wizard.CurrentEVAccess.LoadViewTitleLogo(viewModel.LogoMigrated);
                                if (matchingLogo != null)
                                {
                                    viewModel.LogoImage = matchingLogo;
                                }
                            }
                        }
                    }
                }

                // Rebuilding the tree also re-attaches `root_PropertyChanged` to the current
                // model.
                GenerateTreeView();
                tvElements.Focus();
            }
        }

        /// <summary>
        /// Keeps the tree in sync with model edits. It finds the node whose model `Name` matches
        /// the sender (depth-first, first match wins) and refreshes its text, `Name` and icon.
        /// Empty captions are replaced with fixed resource captions for the root, street map and
        /// content-analysis models, the same fallback `GenerateTreeViewNodes` uses. A sender that
        /// is not `ICaption` is ignored.
        /// </summary>
        void root_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ICaption model = sender as ICaption;
            if (model == null)
            {
                return;
            }

            TreeNode foundNode = null;
            // The search stops at the first root that contains a match.
            foreach (TreeNode rootNode in tvElements.Nodes)
            {
                foundNode = FindNode(model.Name, rootNode);
                if (foundNode != null)
                {
                    break;
                }
            }

            if (foundNode != null)
            {
                // `Name` is kept equal to the caption, because `GenerateTreeView` finds nodes with
                // `Nodes.Find`, which matches on `Name`.
                foundNode.Text = model.Caption;
                foundNode.Name = model.Caption;
                foundNode.ImageKey = GetTreeNodeImageKey(model);
                foundNode.SelectedImageKey = foundNode.ImageKey;
                // The fallback checks run after the generic update so they can overwrite an empty
                // caption.
                if (model is WorkbookInfoModel && String.IsNullOrEmpty(model.Caption))
                {
                    foundNode.Name = Model.Resources.WorkbookInfoModelCaption;
                    foundNode.Text = Model.Resources.WorkbookInfoModelCaption;
                }
                if (model is StreetMapLayerModel && String.IsNullOrEmpty(model.Caption))
                {
                    foundNode.Name = Model.Resources.StreetMapModelStreetMap;
                    foundNode.Text = Model.Resources.StreetMapModelStreetMap;
                }
                if (model is ContentAndAnalysisModel && String.IsNullOrEmpty(model.Caption))
                {
                    foundNode.Name = Model.Resources.ContentAnalysisModelCaption;
                    foundNode.Text = Model.Resources.ContentAnalysisModelCaption;
                }
            }
        }

        /// <summary>
        /// Detaches the change handler, so an inactive page no longer reacts to model edits.
        /// `GenerateTreeView` attaches it again on the next activation.
        /// </summary>
        private void frmPage_03_Treeview_PageDeactivating(object sender, EventArgs e)
        {
            Wizard.CurrentEVAccess.CurrentWbInfoModel.PropertyChanged -= root_PropertyChanged;
        }

        private void frmPage_03_Treeview_NextPressed(object sender, CancelEventArgs e)
        {
        }


        /// <summary>
        /// Depth-first search by model `Name`, ignoring case. It tests `rootNode` itself, then each
        /// child, then recurses into that child, and returns the first match. It returns null when
        /// nothing matches. Nodes whose `Tag` is not `ICaption` are skipped but still searched
        /// below.
        /// </summary>
        public TreeNode FindNode(string itemId, TreeNode rootNode)
        {
            if (rootNode.Tag is ICaption)
            {
                string checkedName = ((ICaption) rootNode.Tag).Name;
                if (String.Equals(itemId, checkedName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return rootNode;
                }
            }

            // Each child is tested here and again as the root of its own recursive call. Either
            // test returns the same node.
            foreach (TreeNode checkNode in rootNode.Nodes)
            {
                if (checkNode.Tag is ICaption)
                {
                    string checkedName = ((ICaption) checkNode.Tag).Name;
                    if (String.Equals(itemId, checkedName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return checkNode;
                    }
                }

                // A match deeper in an earlier child wins over later siblings.
                TreeNode subNode = FindNode(itemId, checkNode);
                if (subNode != null)
                {
                    return subNode;
                }
            }
            return null;
        }

        /// <summary>
        /// oldIndex and newIndex are the positions in the model's Childs list. The tree position
        /// is taken from the model order after the model move, since the tree may skip children.
        /// </summary>
        public void MoveNode(string itemId, TreeNode rootNode, int oldIndex, int newIndex)
        {
            // Recurses into every child before the match, so whatever level holds the node, the
            // parent level that owns it does the reordering.
            TreeNode rootMoveNode = null;

            foreach (TreeNode checkNode in rootNode.Nodes)
            {
                if (checkNode.Tag is ICaption)
                {
                    string checkedName = ((ICaption) checkNode.Tag).Name;
                    if (String.Equals(itemId, checkedName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        rootMoveNode = checkNode;
                        break;
                    }
                }
                MoveNode(itemId, checkNode, oldIndex, newIndex);
            }

            if (rootMoveNode != null)
            {
                // The node is removed first and then inserted after every sibling that comes
                // before it in the already moved model list.
                var modelChilds = ((IParentModel) rootMoveNode.Tag).Parent.Childs;
                int modelIndex = modelChilds.IndexOf(rootMoveNode.Tag);
                rootNode.Nodes.Remove(rootMoveNode);
                // Nodes whose `Tag` is not in the model list get `IndexOf` -1 and always count as
                // coming before. Example: the model after moving C up is [A, C, B, D] and the tree
                // is [A, B, C]. C's model index is 1. After removal the tree is [A, B], only A has
                // an index below 1, so C is inserted at 1, giving [A, C, B].
                int treeIndex = rootNode.Nodes.Cast<TreeNode>().Count(n => modelChilds.IndexOf(n.Tag) < modelIndex);
                rootNode.Nodes.Insert(treeIndex, rootMoveNode);
            }
        }

        /// <summary>
        /// Puts a layer node under the base-layer node after the model has already moved it. At
        /// each level it looks for a direct child holding a `BaseLayerModel` (the last one wins)
        /// and for the node with the matching `Name`, then recurses into every child. The tree
        /// changes only at a level where both are found and `newIndex` is not negative.
        /// </summary>
        public void MoveNodeInBaseLayer(string itemId, TreeNode rootNode, int oldIndex, int newIndex)
        {
            TreeNode movedNode = null;
            TreeNode baseLayerNode = null;

            foreach (TreeNode checkNode in rootNode.Nodes)
            {
                if (checkNode.Tag is BaseLayerModel)
                {
                    baseLayerNode = checkNode;
                }

                if (checkNode.Tag is ICaption)
                {
                    string checkedName = ((ICaption) checkNode.Tag).Name;
                    if (String.Equals(itemId, checkedName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        movedNode = checkNode;
                    }
                }
                MoveNodeInBaseLayer(itemId, checkNode, oldIndex, newIndex);
            }

            // The node at `oldIndex` is removed from this level and the found node is inserted
            // into the base layer at `newIndex`. Both indexes come straight from the model move in
            // the caller.
            if (movedNode != null && baseLayerNode != null && newIndex > -1)
            {
                rootNode.Nodes.RemoveAt(oldIndex);
                baseLayerNode.Nodes.Insert(newIndex, movedNode);
            }
        }

        /// <summary>
        /// The reverse of `MoveNodeInBaseLayer`. At each level it finds a `BaseLayerModel` child
        /// whose own child matches `itemId`, then recurses into every child.
        /// </summary>
        public void MoveNodeFromBaseLayer(string itemId, TreeNode rootNode, int oldIndex, int newIndex)
        {
            TreeNode movedNode = null;
            TreeNode baseLayerNode = null;

            foreach (TreeNode checkNode in rootNode.Nodes)
            {
                if (checkNode.Tag is BaseLayerModel)
                {
                    baseLayerNode = checkNode;
                    foreach (TreeNode baseLayerChild in checkNode.Nodes)
                    {
                        if (baseLayerChild.Tag is ICaption)
                        {
                            string checkedName = ((ICaption) baseLayerChild.Tag).Name;
                            if (String.Equals(itemId, checkedName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                movedNode = baseLayerChild;
                                break;
                            }
                        }
                    }
                }
                MoveNodeFromBaseLayer(itemId, checkNode, oldIndex, newIndex);
            }

            // The node at `oldIndex` is removed from the base layer and the found node is inserted
            // at `newIndex` among the base layer's siblings. A negative `newIndex` leaves the tree
            // unchanged.
            if (movedNode != null && baseLayerNode != null && newIndex > -1)
            {
                baseLayerNode.Nodes.RemoveAt(oldIndex);
                rootNode.Nodes.Insert(newIndex, movedNode);
            }
        }


        /// <summary>
        /// Rebuilds the whole tree from `CurrentWbInfoModel`. It expands everything, then collapses
        /// the content-analysis and report groups, and selects the first child of the root.
        /// </summary>
        private void GenerateTreeView()
        {
            // Redraw stays off while nodes are cleared and added, and the `finally` block turns it
            // back on even if building throws.
            tvElements.SetRedraw(false);
            try
            {
                tvElements.Nodes.Clear();
                WorkbookInfoModel modelRoot = Wizard.CurrentEVAccess.CurrentWbInfoModel;
                // Attached on every rebuild. `PageDeactivating` and "reset all" detach it before
                // the model is left or replaced.
                Wizard.CurrentEVAccess.CurrentWbInfoModel.PropertyChanged += root_PropertyChanged;

                TreeNode tnRoot = new TreeNode(modelRoot.Caption);
                tnRoot.Tag = modelRoot;
                // The root always uses the neutral icon, whatever its upload state is.
                tnRoot.ImageKey = "Upload_None";
                tnRoot.SelectedImageKey = tnRoot.ImageKey;
                // The root's `Name` is set only when its caption is empty. Otherwise it stays
                // empty, so `Nodes.Find` cannot locate the root by caption.
                if (String.IsNullOrEmpty(modelRoot.Caption))
                {
                    tnRoot.Name = Model.Resources.WorkbookInfoModelCaption;
                    tnRoot.Text = Model.Resources.WorkbookInfoModelCaption;
                }

                GenerateTreeViewNodes(tnRoot, modelRoot.Childs);

                tvElements.Nodes.Add(tnRoot);

                // `ExpandAll` runs first, and the groups below are then collapsed selectively.
                tvElements.ExpandAll();
                TreeNode[] nodes = tnRoot.Nodes.Find(Model.Resources.ContentAnalysisModelCaption, true);

                // `Collapse(false)` collapses each content-analysis node and everything below it.
                // Only the first one found is expanded again, one level deep.
                bool first = true;
                foreach (TreeNode node in nodes)
                {
                    node.Collapse(false);
                    if (first)
                    {
                        node.Expand();
                        first = false;
                    }
                }

                // Report groups are left fully collapsed.
                nodes = tnRoot.Nodes.Find(Model.Resources.ReportsModelCaption, true);
                foreach (TreeNode node in nodes)
                {
                    node.Collapse(false);
                }

                // Needs at least one visible child under the root, otherwise the indexer throws.
                // Selecting fires `AfterSelect`, which fills the property grid and sets the move
                // buttons.
                tvElements.SelectedNode = tnRoot.Nodes[0];
            }
            finally
            {
                tvElements.SetRedraw(true);
            }
        }

        /// <summary>
        /// Recursively adds a node for each `ICaption` child and skips any other object. Each node
        /// gets its icon from `GetTreeNodeImageKey`, its model in `Tag`, and grey text when the
        /// model is disabled or not supported. Print-area placeholders are dropped together with
        /// their whole subtree.
        /// </summary>
        private void GenerateTreeViewNodes(TreeNode master, IEnumerable<object> childs)
        {
            // `Count()` enumerates the sequence once just to test for emptiness.
            if (childs.Count() == 0)
                return;

            foreach (object child in childs)
            {
                ICaption imodel = child as ICaption;
                if (imodel != null)
                {
                    TreeNode tnchild = new TreeNode(imodel.Caption);
                    // `Name` mirrors the caption so that `Nodes.Find` and the fixed resource
                    // captions can locate group nodes later.
                    tnchild.Name = imodel.Caption;
                    tnchild.ImageKey = GetTreeNodeImageKey(imodel);
                    tnchild.SelectedImageKey = tnchild.ImageKey;
                    tnchild.Tag = imodel;
                    if (imodel is WorkbookInfoModel)
                    {
                        tnchild.Name = Model.Resources.WorkbookInfoModelCaption;
                        tnchild.Text = Model.Resources.WorkbookInfoModelCaption;
                    }
                    if (imodel is StreetMapLayerModel && String.IsNullOrEmpty(imodel.Caption))
                    {
                        tnchild.Name = Model.Resources.StreetMapModelStreetMap;
                        tnchild.Text = Model.Resources.StreetMapModelStreetMap;
                    }
                    if (imodel is ContentAndAnalysisModel && String.IsNullOrEmpty(imodel.Caption))
                    {
                        tnchild.Name = Model.Resources.ContentAnalysisModelCaption;
                        tnchild.Text = Model.Resources.ContentAnalysisModelCaption;
                    }

                    // Disabled layers and legends are shown in grey but still added with their
                    // children.
                    if (imodel is LayerModel)
                    {
                        if (!((LayerModel) imodel).Enabled)
                        {
                            tnchild.ForeColor = SystemColors.GrayText;
                        }
                    }

                    if (imodel is LegendModel)
                    {
                        if (!((LegendModel) imodel).Enabled)
                        {
                            tnchild.ForeColor = SystemColors.GrayText;
                        }
                    }

                    if (imodel is NotSupportedLayerModel)
                    {
                        tnchild.ForeColor = SystemColors.GrayText;
                        NotSupportedLayerModel model = imodel as NotSupportedLayerModel;
                        if (model.IsPrintArea)
                        {
                            // Do not show PrintArea in TreeView.
                            continue;
                        }
                    }

                    // The node is added before its children are built, so the recursive call fills
                    // a node that is already in the tree.
                    master.Nodes.Add(tnchild);

                    // Only models implementing `IModelWithChilds` get a subtree. The others are
                    // leaves.
                    if (imodel is IModelWithChilds)
                    {
                        IModelWithChilds modelWithChilds = (IModelWithChilds) imodel;
                        if (modelWithChilds == null) return;
                        GenerateTreeViewNodes(tnchild, modelWithChilds.Childs);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the icon key from upload state. A non-`IUpload` model gets `Upload_None`.
        /// Otherwise it is `Upload_Yes` or `Upload_No`, and `Upload_YesNotVisible` when
        /// `ShowVisible` is 1, `Upload` is true and `Visible` is false. Not-supported and disabled
        /// layers are forced to `Upload_No`. A street map uses only its `Enabled` flag.
        /// </summary>
        private string GetTreeNodeImageKey(object modelObject)
        {
            string imageKey = "Upload_None";
            IUpload model = modelObject as IUpload;
            if (model != null)
            {
                // Example: `Upload` true, `ShowVisible` 1 and `Visible` false gives `Upload_Yes`
                // here, and the next check turns it into `Upload_YesNotVisible`.
                imageKey = model.Upload ? "Upload_Yes" : "Upload_No";
                if (model.ShowVisible == 1 && model.Upload && !model.Visible)
                {
                    imageKey = "Upload_YesNotVisible";
                }
                // These overrides run after the visibility check, so they win over it.
                if (model is NotSupportedLayerModel)
                {
                    imageKey = "Upload_No";
                }

                if (model is LayerModel && !(model as LayerModel).Enabled)
                {
                    imageKey = "Upload_No";
                }
            }

            // Checked last, so for a street map layer it replaces whatever the `IUpload` branch
            // chose.
            if (modelObject is StreetMapLayerModel)
            {
                if ((modelObject as StreetMapLayerModel).Enabled)
                {
                    imageKey = "Upload_Yes";
                }
                else
                {
                    imageKey = "Upload_No";
                }
            }

            return imageKey;
        }

        /// <summary>
        /// Shows the selected node's model in the property grid and updates the toolbar move
        /// buttons for it.
        /// </summary>
        private void tvElements_AfterSelect(object sender, TreeViewEventArgs e)
        {
            object model = e.Node.Tag;
            propertyGrid.SelectedObject = model;
            SetTooltipMoveButtons(model);
        }

        private void btnTreeViewExpand_Click(object sender, EventArgs e)
        {
            tvElements.ExpandAll();
        }

        private void btnTreeViewCollapse_Click(object sender, EventArgs e)
        {
            tvElements.CollapseAll();
        }

        private void btnResetSurrogates_Click(object sender, EventArgs e)
        {
        }

        private void tvElements_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Shows one tooltip per hover, chosen by model type. The order matters: group containers
        /// and the base layer get fixed texts, and not-supported layers show their export
        /// restriction or an internet-map note before the generic upload-status text is considered.
        /// </summary>
        private void tvElements_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            // Any previous tooltip is hidden first, so a node without a matching case shows none.
            toolTip1.Hide(tvElements);
            if (e.Node == null)
                return;

            if (e.Node.Tag == null)
                return;

            if (e.Node.Tag is WorkbookInfoModel)
            {
                toolTip1.Show(Model.Resources.TreeViewGroupContainerTooltip, tvElements);
                return;
            }

            if (e.Node.Tag is ContentAndAnalysisModel)
            {
                toolTip1.Show(Model.Resources.TreeViewGroupContainerTooltip, tvElements);
                return;
            }

            if (e.Node.Tag is BaseLayerModel)
            {
                toolTip1.Show(Model.Resources.TreeViewBaseLayerTooltip, tvElements);
                return;
            }

            // A not-supported layer with no restriction and no internet map shows nothing, because
            // of the return below.
            if (e.Node.Tag is NotSupportedLayerModel)
            {
                NotSupportedLayerModel model = (NotSupportedLayerModel) e.Node.Tag;
                string restriction = model.GetExportRestriction();
                if (!string.IsNullOrEmpty(restriction))
                {
                    toolTip1.Show(restriction, tvElements);
                    return;
                }

                if (model.IsInternetMap)
                {
                    toolTip1.Show(Model.Resources.TreeViewNotSupportedInternetMap, tvElements);
                }
                return;
            }

            // Models without upload state get no tooltip.
            IUpload uploadModel = e.Node.Tag as IUpload;
            if (uploadModel == null)
            {
                return;
            }

            string status = uploadModel.Upload ? Model.Resources.TreeViewUpload : Model.Resources.TreeViewNotUpload;

            // Matches the `Upload_YesNotVisible` icon rule in `GetTreeNodeImageKey`, so the
            // tooltip and the icon agree.
            if (uploadModel.ShowVisible == 1 && uploadModel.Upload && !uploadModel.Visible)
            {
                status = Model.Resources.TreeViewUploadNotVisible;
            }

            // Disabled layers replace the status with a two-line text: not uploaded, plus the
            // transparent-area explanation.
            if (uploadModel is LayerModel && !(uploadModel as LayerModel).Enabled)
            {
                status = String.Format("{0}\n{1}", Model.Resources.TreeViewNotUpload,
                    Model.Resources.TreeViewTransparentAreaLayer);
            }

            toolTip1.Show(status, tvElements);
        }


        /// <summary>
        /// Decides whether the grid's context menu may open. The property under the mouse needs the
        /// `LTContextMenu` attribute, and `HasValidTransfertProperties` must find at least one
        /// target for it. Otherwise opening is cancelled.
        /// </summary>
        private void ctxMenuPropertyGrid_Opening(object sender, CancelEventArgs e)
        {
            Point point = propertyGrid.PointToClient(Control.MousePosition);
            var gridItem = propertyGrid.GetGridItemFromPoint(point);

            // `Matches` is reached only when both the item and its descriptor exist. A null along
            // the chain gives null, and null is treated like false.
            var matches = gridItem?.PropertyDescriptor?.Attributes.Matches(new Model.Attributes.LTContextMenu());
            if (matches != true)
            {
                e.Cancel = true;
                return;
            }

            if (gridItem == null)
            {
                e.Cancel = true;
                return;
            }

            bool hasProperties = HasValidTransfertProperties(gridItem);
            if (!hasProperties)
            {
                e.Cancel = true;
                return;
            }

            // The click handler reads the grid item back from `Tag`, so it works on the item that
            // was under the mouse when the menu opened.
            ctxMenuPropertyGrid.Tag = gridItem;
        }

        /// <summary>
        /// Opens the target-selection dialog for the grid item stored when the menu opened. It
        /// returns if that item is not a `TypeDescriptorSettingsGridItem`.
        /// </summary>
        private void btnCtxPgOnSelection_Click(object sender, EventArgs e)
        {
            TypeDescriptorSettingsGridItem gridItem = ctxMenuPropertyGrid.Tag as TypeDescriptorSettingsGridItem;
            if (gridItem == null)
                return;

            // The dialog gets the live tree and the shared access object, and it is shown modally
            // with the wizard as owner.
            frmPage_03_Treeview_Selection selDlg = new frmPage_03_Treeview_Selection();
            selDlg.GridItemSource = gridItem;
            selDlg.trModelSource = tvElements;
            selDlg.CurrentEVAccess = Wizard.CurrentEVAccess;
            selDlg.ShowDialog(Wizard);
        }

        /// <summary>
        /// Applies the grid item's value to every target node without asking. It builds candidate
        /// nodes into a throwaway `TreeView`, runs `DeleteTreeViewNodes` and
        /// `SetCheckStateOnTreeNodes` on them, and then writes the value through
        /// `ApplyChangesOnTreeNodes`.
        /// </summary>
        private void btnCtxPgOnAll_Click(object sender, EventArgs e)
        {
            GridItem gridItem = (GridItem) ctxMenuPropertyGrid.Tag;
            TreeView tvSource = new TreeView();
            TreeView tvTarget = tvElements;

            // The selected node's model is passed in along with the property name. The temporary
            // `tvSource` receives the nodes that the later calls work on.
            Wizard.CurrentEVAccess.SurrogateSettings.CreateTreeViewNodes(tvTarget.Nodes, tvSource,
                gridItem.PropertyDescriptor.Name,
                null, tvTarget.SelectedNode.Tag,
                null);
            Wizard.CurrentEVAccess.SurrogateSettings.DeleteTreeViewNodes(tvSource.Nodes);

            Wizard.CurrentEVAccess.SurrogateSettings.SetCheckStateOnTreeNodes(tvSource.Nodes, true);
            string propertyName = gridItem.PropertyDescriptor.Name;

            // Clone Columns;
            if (String.Equals("EditTableColumns", propertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                // For `EditTableColumns`, the four column lists of the selected layer are copied
                // one at a time under their own property names instead of the grid value. A
                // selected model that is not a layer copies nothing.
                if (tvTarget.SelectedNode.Tag != null && tvTarget.SelectedNode.Tag is LayerModel)
                {
                    List<string> columnsList = ((LayerModel) tvTarget.SelectedNode.Tag).ColumnsOrder;
                    Wizard.CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(tvSource.Nodes, "ColumnsOrder",
                        columnsList);
                    List<DataColumnModel> columnsSearch = ((LayerModel)tvTarget.SelectedNode.Tag).ColumnsSearch;
                    Wizard.CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(tvSource.Nodes, "ColumnsSearch",
                        columnsSearch);
                    List<DataColumnModel> columnsFilter = ((LayerModel)tvTarget.SelectedNode.Tag).ColumnsFilter;
                    Wizard.CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(tvSource.Nodes, "ColumnsFilter",
                        columnsFilter);
                    List<DataColumnModel> columnsDataView = ((LayerModel)tvTarget.SelectedNode.Tag).ColumnsDataView;
                    Wizard.CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(tvSource.Nodes, "ColumnsDataView",
                        columnsDataView);
                }
            }
            else
            {
                // Any other property is copied with the grid item's current value under its
                // descriptor name.
                Wizard.CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(tvSource.Nodes, propertyName,
                    gridItem.Value);
            }
        }

        /// <summary>
        /// A right-click selects the node under the cursor first, so `AfterSelect` updates the grid
        /// and buttons before the menu is built. The menu appears only if the node's model allows
        /// moving.
        /// </summary>
        private void tvElements_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point point = new Point(e.X, e.Y);
                TreeNode node = tvElements.GetNodeAt(point);
                if (node != null)
                {
                    tvElements.SelectedNode = node;
                    bool showCtx = CreateContextMenuItemsTreeview(node, node.Tag);
                    if (!showCtx)
                        return;

                    ctxMenuTreeView.Show(tvElements, point);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree context menu for one node and returns whether it should be shown.
        /// Views and base layers get up and down. Enabled layers also get "into base layer" or "out
        /// of base layer", depending on their parent. Disabled layers and types without
        /// `LTMoveableChilds` get no menu.
        /// </summary>
        private bool CreateContextMenuItemsTreeview(TreeNode node, object model)
        {
            // With `inherit` set to false, the attribute has to be declared on the model's own
            // type.
            object[] attribute = model.GetType().GetCustomAttributes(typeof(Model.Attributes.LTMoveableChilds), false);
            if (attribute.Count() == 0)
            {
                return false;
            }

            // The menu is cleared on every call, and the image list is assigned so that the items'
            // `ImageKey` values resolve.
            ctxMenuTreeView.Items.Clear();
            ctxMenuTreeView.ImageList = imgList;

            ToolStripMenuItem miMoveUp = new ToolStripMenuItem(Properties.Resources.KontextEbeneHoch);
            miMoveUp.Tag = node;
            miMoveUp.ImageKey = "TreeView_MoveUp";
            miMoveUp.Click += ctxMenuItemMoveUp_clicked;
            ToolStripMenuItem miMoveDown = new ToolStripMenuItem(Properties.Resources.KontextEbeneRunter);
            miMoveDown.Tag = node;
            miMoveDown.ImageKey = "TreeView_MoveDown";
            miMoveDown.Click += ctxMenuItemMoveDown_clicked;

            ToolStripMenuItem miToBase = new ToolStripMenuItem(Properties.Resources.KontextEbeneInGrundkarte);
            miToBase.Tag = node;
            miToBase.Click += ctxMenuItemInBaseLayer_clicked;
            ToolStripMenuItem miFromBase = new ToolStripMenuItem(Properties.Resources.KontextEbeneAusGrundkarte);
            miFromBase.Tag = node;
            miFromBase.Click += ctxMenuItemFromBaseLayer_clicked;

            // Up and down are enabled from `GetComponentInformation` on the parent and the model's
            // name. That keeps moves within bounds, because the click handlers do not check the
            // index.
            if (model is ViewModel || model is BaseLayerModel)
            {
                bool canMoveUp = false;
                bool canMoveDown = false;
                int indexOf = 0;
                Wizard.CurrentEVAccess.SurrogateSettings.GetComponentInformation(
                    (model as IParentModel)?.Parent,
                    (model as ICaption)?.Name,
                    out canMoveUp,
                    out canMoveDown,
                    out indexOf);

                miMoveUp.Enabled = canMoveUp;
                miMoveDown.Enabled = canMoveDown;

                ctxMenuTreeView.Items.Add(miMoveUp);
                ctxMenuTreeView.Items.Add(miMoveDown);
                return true;
            }

            // Disabled layers never get a menu.
            if (model is LayerModel)
            {
                LayerModel layerModel = (LayerModel) model;
                if (!layerModel.Enabled)
                    return false;

                bool canMoveUp = false;
                bool canMoveDown = false;


                // True whenever the parent is not a base layer, including when there is no parent.
                // The two flags below are therefore always opposites.
                bool isNormalLayerWithBaseLayer = (model as IParentModel)?.Parent as BaseLayerModel == null;
                bool isBaseLayerChild = (model as IParentModel)?.Parent is BaseLayerModel;
                int indexOf = 0;


                Wizard.CurrentEVAccess.SurrogateSettings.GetComponentInformation(
                    (model as IParentModel)?.Parent,
                    (model as ICaption)?.Name,
                    out canMoveUp,
                    out canMoveDown,
                    out indexOf);

                miMoveUp.Enabled = canMoveUp;
                miMoveDown.Enabled = canMoveDown;
                miToBase.Enabled = isNormalLayerWithBaseLayer;
                miFromBase.Enabled = isBaseLayerChild;

                // Both branches add the same items in the same order: up, down, then out of or
                // into the base layer.
                if (layerModel.IsTopoLayer)
                {
                    ctxMenuTreeView.Items.Add(miMoveUp);
                    ctxMenuTreeView.Items.Add(miMoveDown);
                    if (isBaseLayerChild)
                        ctxMenuTreeView.Items.Add(miFromBase);
                    if (isNormalLayerWithBaseLayer)
                        ctxMenuTreeView.Items.Add(miToBase);
                }
                else
                {
                    ctxMenuTreeView.Items.Add(miMoveUp);
                    ctxMenuTreeView.Items.Add(miMoveDown);
                    if (isBaseLayerChild)
                        ctxMenuTreeView.Items.Add(miFromBase);
                    if (isNormalLayerWithBaseLayer)
                        ctxMenuTreeView.Items.Add(miToBase);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the layer out of the base layer. The model moves first and returns the new index,
        /// then the tree follows from the root, and the node is selected again.
        /// </summary>
        private void ctxMenuItemFromBaseLayer_clicked(object sender, EventArgs e)
        {
            TreeNode node = (TreeNode) (sender as ToolStripMenuItem).Tag;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            // The model's index within its current parent, which is the base layer.
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            int newIndex = (parent.Parent.Childs as IList<object>).MoveChildFromBaseLayer(oldIndex, (IBaseModel) parent);
            // The search starts at the single root node, `tvElements.Nodes[0]`.
            MoveNodeFromBaseLayer(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, newIndex);
            SetTooltipMoveButtons(model);
            // Selecting again fires `AfterSelect`, so the grid and move buttons reflect the node's
            // new place.
            tvElements.SelectedNode = node;
        }

        /// <summary>
        /// Moves the layer into a base layer. The model list move returns the new index, and
        /// `MoveNodeInBaseLayer` then mirrors it in the tree.
        /// </summary>
        private void ctxMenuItemInBaseLayer_clicked(object sender, EventArgs e)
        {
            TreeNode node = (TreeNode) (sender as ToolStripMenuItem).Tag;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            int newIndex = (parent.Parent.Childs as IList<object>).MoveChildInBaseLayer(oldIndex, parent.Parent);
            MoveNodeInBaseLayer(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, newIndex);
            SetTooltipMoveButtons(model);
            tvElements.SelectedNode = node;
        }

        /// <summary>
        /// Moves the node one place down in its parent's model list, then repositions the tree node
        /// to match and refreshes the move buttons.
        /// </summary>
        private void ctxMenuItemMoveDown_clicked(object sender, EventArgs e)
        {
            TreeNode node = (TreeNode) (sender as ToolStripMenuItem).Tag;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            (parent.Parent.Childs as IList<object>).MoveChild(oldIndex, oldIndex + 1);
            // The tree is updated after the model because `MoveNode` reads the model's new order.
            MoveNode(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, oldIndex + 1);
            SetTooltipMoveButtons(model);
            tvElements.SelectedNode = node;
        }

        private void ctxMenuItemMoveUp_clicked(object sender, EventArgs e)
        {
            TreeNode node = (TreeNode) (sender as ToolStripMenuItem).Tag;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            (parent.Parent.Childs as IList<object>).MoveChild(oldIndex, oldIndex - 1);
            MoveNode(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, oldIndex - 1);
            SetTooltipMoveButtons(model);
            tvElements.SelectedNode = node;
        }


        /// <summary>
        /// A right-click opens the grid's context menu only over a grid item. The `Opening` handler
        /// can still cancel it.
        /// </summary>
        private void propertyGrid_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var gridItem = propertyGrid.GetGridItemFromPoint(e.Location);
                if (gridItem != null)
                {
                    ctxMenuPropertyGrid.Show(propertyGrid, e.Location);
                }
            }
        }

        /// <summary>
        /// Enables the toolbar up and down buttons for a model, based on `GetComponentInformation`.
        /// Types without `LTMoveableChilds` and disabled layers get both buttons disabled.
        /// </summary>
        private void SetTooltipMoveButtons(object model)
        {
            bool canMoveUp = false;
            bool canMoveDown = false;
            int indexOf = 0;

            // Without the attribute both flags stay false.
            object[] attribute = model.GetType().GetCustomAttributes(typeof(Model.Attributes.LTMoveableChilds), false);
            if (attribute.Count() > 0)
            {
                Wizard.CurrentEVAccess.SurrogateSettings.GetComponentInformation(
                    (model as IParentModel)?.Parent,
                    (model as ICaption)?.Name,
                    out canMoveUp,
                    out canMoveDown,
                    out indexOf);
            }

            // A disabled layer cannot move even when its position would allow it.
            if (model is LayerModel)
            {
                LayerModel layerModel = (LayerModel)model;
                if (!layerModel.Enabled)
                {
                    canMoveUp = false;
                    canMoveDown = false;
                }
            }

            btnMoveDown.Enabled = canMoveDown;
            btnMoveUp.Enabled = canMoveUp;
        }

        /// <summary>
        /// Enables the transfer-values button only when the selected grid property carries
        /// `LTContextMenu`, the tree does not have focus, and at least one target exists. It is
        /// called when the edited grid item changes and when the tree gains or loses focus.
        /// </summary>
        private void SetTootipTransferButton()
        {
            TypeDescriptorSettingsGridItem selectedGridItem = propertyGrid.SelectedGridItem;

            bool hasCtxMenu = true;

            var matches = selectedGridItem?.PropertyDescriptor?.Attributes.Matches(new Model.Attributes.LTContextMenu());
            if (matches != true)
            {
                hasCtxMenu = false;
            }

            if (selectedGridItem == null)
            {
                hasCtxMenu = false;
            }

            // While the tree has focus the button is disabled, so it reflects a property picked in
            // the grid.
            if (tvElements.Focused)
            {
                hasCtxMenu = false;
            }

            // This runs even when `hasCtxMenu` is already false. It returns false for a null item.
            var hasProperties = HasValidTransfertProperties(selectedGridItem);
            btnTransferValues.Enabled = hasCtxMenu & hasProperties;
        }

        /// <summary>
        /// Returns true when the selected node's value for the grid property can be copied to at
        /// least one other node. A null item or descriptor gives false.
        /// </summary>
        private bool HasValidTransfertProperties(TypeDescriptorSettingsGridItem gridItem)
        {
            TreeView tvSource = new TreeView();
            TreeView tvTarget = tvElements;

            if (gridItem?.PropertyDescriptor == null)
            {
                return false;
            }

            // Looks for a companion property named "Show" plus the property name. For example,
            // `Visible` gives `ShowVisible`.
            PropertyInfo piShowProperty = tvElements.SelectedNode?.Tag.GetType().GetProperty("Show" + gridItem.PropertyDescriptor.Name);

            if (piShowProperty != null)
            {
                // If the companion exists, the property counts only when it converts to 1. A bool
                // true converts to 1 and false to 0.
                int show = Convert.ToInt32(piShowProperty.GetValue(tvElements.SelectedNode.Tag));
                if (show != 1)
                {
                    return false;
                }
            }

            // Candidates are built into a throwaway tree and counted there, so `tvElements` itself
            // is passed only as the source.
            Wizard.CurrentEVAccess.SurrogateSettings.CreateTreeViewNodes(tvTarget.Nodes, tvSource,
                gridItem.PropertyDescriptor.Name,
                null, tvTarget.SelectedNode.Tag,
                null);

            int count = Wizard.CurrentEVAccess.SurrogateSettings.CountValidTreeViewNodes(tvSource.Nodes);
            return (count > 0);
        }

        /// <summary>
        /// Moves the selected node one place up. The model list changes first and the tree follows,
        /// exactly like the context-menu path.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (tvElements.SelectedNode == null)
                return;
            TreeNode node = tvElements.SelectedNode;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            // Bounds rely on this button being enabled only when `GetComponentInformation`
            // reported `canMoveUp`.
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            (parent.Parent.Childs as IList<object>).MoveChild(oldIndex, oldIndex - 1);
            MoveNode(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, oldIndex - 1);
            SetTooltipMoveButtons(model);
            tvElements.SelectedNode = node;
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (tvElements.SelectedNode == null)
                return;
            TreeNode node = tvElements.SelectedNode;
            object model = node.Tag;
            IParentModel parent = (IParentModel) model;
            int oldIndex = parent.Parent.Childs.IndexOf(model);
            (parent.Parent.Childs as IList<object>).MoveChild(oldIndex, oldIndex + 1);
            MoveNode(((ICaption) model).Name, tvElements.Nodes[0], oldIndex, oldIndex + 1);
            SetTooltipMoveButtons(model);
            tvElements.SelectedNode = node;
        }

        /// <summary>
        /// Opens the target-selection dialog for the property selected in the grid. It applies the
        /// same `LTContextMenu` check as the context menu.
        /// </summary>
        private void btnTransferValues_Click(object sender, EventArgs e)
        {
            TypeDescriptorSettingsGridItem gridItem = propertyGrid.SelectedGridItem;
            var matches = gridItem?.PropertyDescriptor?.Attributes.Matches(new Model.Attributes.LTContextMenu());
            if (matches != true)
            {
                return;
            }

            if (gridItem == null)
                return;

            frmPage_03_Treeview_Selection selDlg = new frmPage_03_Treeview_Selection();
            selDlg.GridItemSource = gridItem;
            selDlg.trModelSource = tvElements;
            selDlg.CurrentEVAccess = Wizard.CurrentEVAccess;
            selDlg.ShowDialog(Wizard);
        }

        /// <summary>
        /// Hooked in the constructor to the settings grid's edited-item change.
        /// </summary>
        private void propertyGrid_SelectedGridItemChanged(object sender, EventArgs e)
        {
            SetTootipTransferButton();
        }


        /// <summary>
        /// After confirmation, resets the `Upload` property across the whole current model and
        /// redraws the grid.
        /// </summary>
        private void btnTreeViewResetUpload_Click(object sender, EventArgs e)
        {
            bool userResponse = AskUserToProceedReset(Properties.Resources.TreeViewResetUpload);
            if (!userResponse) return;

            using (new PleaseWait(ParentWizard))
            {
                // Starts from the root, so every node is affected, not just the selection.
                Wizard.CurrentEVAccess.SurrogateSettings.ResetPropertyInModel(Wizard.CurrentEVAccess.CurrentWbInfoModel, "Upload");
                propertyGrid.Refresh();
            }
        }

        private void btnTreeViewResetVisible_Click(object sender, EventArgs e)
        {
            bool userResponse = AskUserToProceedReset(Properties.Resources.TreeViewResetVisible);
            if (!userResponse) return;

            using (new PleaseWait(ParentWizard))
            {
                Wizard.CurrentEVAccess.SurrogateSettings.ResetPropertyInModel(Wizard.CurrentEVAccess.CurrentWbInfoModel, "Visible");
                propertyGrid.Refresh();
            }
        }

        /// <summary>
        /// Restores the order saved at activation. A fresh clone of the backup is made so the
        /// stored backup stays unchanged for later resets. The current model's settings are merged
        /// into that clone, which then becomes the current model, and the tree is rebuilt.
        /// </summary>
        private void btnTreeViewResetOrder_Click(object sender, EventArgs e)
        {
            bool userResponse = AskUserToProceedReset(Properties.Resources.TreeViewResetOrder);
            if (!userResponse) return;

            using (new PleaseWait(ParentWizard))
            {
                // Cloning means a second "reset order" starts again from the original backup.
                WorkbookInfoModel backup = Wizard.CurrentEVAccess.SurrogateSettings.CloneSurrogates(Wizard.CurrentEVAccess.CurrentWbInfoModelBackUp);
                WorkbookInfoModel current = Wizard.CurrentEVAccess.CurrentWbInfoModel;
                // Merges the current model and the backup clone, so the tree rebuilt below uses
                // the backup's order together with whatever `MergeSurrogates` brings over.
                Wizard.CurrentEVAccess.SurrogateSettings.MergeSurrogates(current, backup);

                Wizard.CurrentEVAccess.CurrentWbInfoModel = backup;
                GenerateTreeView();
            }
        }

        /// <summary>
        /// Throws the current model away and generates a new one from the document, as first
        /// activation does. The handler is detached first so the old model no longer updates the
        /// tree.
        /// </summary>
        private void btnTreeViewResetAll_Click(object sender, EventArgs e)
        {
            bool userResponse = AskUserToProceedReset(Properties.Resources.TreeViewResetAll);
            if (!userResponse) return;

            using (new PleaseWait(ParentWizard))
            {
                // The model can be null here, so the handler is detached only when one exists.
                if (Wizard.CurrentEVAccess.CurrentWbInfoModel != null)
                {
                    Wizard.CurrentEVAccess.CurrentWbInfoModel.PropertyChanged -= root_PropertyChanged;
                }

                Wizard.CurrentEVAccess.CurrentWbInfoModel = null;
                string copyright = "";
                if (Wizard.CurrentEVAccess.Workbook != null)
                {
                    copyright = Wizard.CurrentEVAccess.Workbook.Copyright;
                }

                // Neither the backup nor `IsWorkbookMigrated` is touched. "Reset order" still uses
                // the activation backup, and migration is not run again on this model.
                var wbModel = Wizard.CurrentEVAccess.SurrogateSettings.GenerateSurrogates(
                    Wizard.CurrentEVAccess.Document,
                    Wizard.CurrentEVAccess,
                    System.Web.HttpUtility.HtmlDecode(copyright));
                Wizard.CurrentEVAccess.CurrentWbInfoModel = wbModel;
                GenerateTreeView();
            }
        }

        /// <summary>
        /// Asks a yes/no question with the given text. It returns false only when the user answers
        /// No.
        /// </summary>
        private bool AskUserToProceedReset(string dialogMessage)
        {
            DialogResult result = MessageBox.Show(ParentWizard, dialogMessage, Properties.Resources.Warnung,
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

            if (result == DialogResult.No)
            {
                return false;
            }

            return true;
        }

        private void propertyGrid_Enter(object sender, EventArgs e)
        {
        }


        private void tvElements_Enter(object sender, EventArgs e)
        {
            SetTootipTransferButton();
        }

        private void tvElements_Leave(object sender, EventArgs e)
        {
            SetTootipTransferButton();
        }

        /// <summary>
        /// Validates the model before finishing. Each of the two known validation exceptions
        /// cancels finishing and shows its message. Any other exception is not caught here.
        /// </summary>
        private void frmPage_03_Treeview_FinishPressed(object sender, CancelEventArgs e)
        {
            try
            {
                Wizard.CurrentEVAccess.SurrogateSettings.IsValidWorkbookInfoModel(
                    Wizard.CurrentEVAccess.CurrentWbInfoModel);
            }
            catch (NoMapsAvailableException noMaps)
            {
                // Cancelling keeps the wizard open so the user can change the tree and try again.
                e.Cancel = true;
                MessageBox.Show(this, noMaps.Message, Properties.Resources.LimitsUeberschritten, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (ReportsAndClipMapsAvailableException nonMaps)
            {
                e.Cancel = true;
                MessageBox.Show(this, nonMaps.Message, Properties.Resources.LimitsUeberschritten, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }



            // If `Cancel` is set at this point, the wizard stays open.
            if (e.Cancel) return;

            ParentWizard.Close();
        }

        #region Handle progress of upload cancel

        /// <summary>
        /// Forwards the upload percentage to the progress display and shows its cancel button. On
        /// the first cancel request it cancels the web client that sent the event.
        /// </summary>
        private void CurrentEVAccess_UploadFileStatusChanged(object sender, UploadFileStatusChangedEventArgs e)
        {
            Progress.ShowProgress = true;
            Progress.ShowCancel = true;
            Progress.SetPercentReady(e.Percentage);
            // The `cancelled` flag makes this happen once. Later events keep updating the
            // percentage without calling `CancelAsync` again. The sender must be an `LTWebClient`,
            // or the cast throws.
            if (Progress.CancelRequested && !cancelled)
            {
                cancelled = true;

                LTWebClient wc = (LTWebClient) sender;
                wc.CancelAsync();
            }
        }
        #endregion
    }
}
