/*
 * Wraps a single PageAskInsertDekoLayers in a wizard dialog with Finish and Cancel. The sorter,
 * browse context factory, filter, duplicate comparer, removal chooser and preselection delegate
 * all pass straight through to that page. The "don't ask again" settings and the selected layers
 * are forwarded the same way. Because every property reads or writes the page, the page must
 * exist, which the constructor ensures before anything else uses it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers;
using static BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree;
using System.ComponentModel;
using BriveVik.Maps.Providers.SpecialSupports;
using LeafNodeInformation = BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree.LeafNodeInformation;
using ChooseRemovedBrowseResultHandler = BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree.ChooseRemovedBrowseResultHandler;

namespace BriveVik.Easymap.App.Factories.Dialogs
{
    public class DlgAskInsertDekoLayers : BriveVik.Common.Controls.Wizard.WizardDialog
    {
        PageAskInsertDekoLayers _page;
        public DlgAskInsertDekoLayers()
        {
            InitializeComponent();
            // The dialog keeps its own caption, description and image instead of taking them from
            // the page.
            ApplyPageDescription = false;
            ApplyPageCaption = false;
            ApplyPageImage = false;
            Title = Caption;
            btnCancel.AutoSize = true;
            System.Windows.Forms.IButtonControl buttonControl = btnCancel;
            // Making Cancel the AcceptButton means pressing Enter cancels rather than finishes.
            this.AcceptButton = buttonControl;
            _page = new PageAskInsertDekoLayers();
            base.Pages.Add(_page);
            WizardMode = WizardModes.AppFinishCancel;
            CaptionXamlImageDefinition = Dialogs_Resources.Topographie_einfuegen_xaml;
        }
        /// <summary>
        /// Hidden from designer serialization because the value lives on a page created at run
        /// time, not in designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Comparison<LeafNodeInformation> NodeSorter
        {
            get { return _page.NodeSorter; }
            set { _page.NodeSorter = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<IBrowseContext> BrowseContextFactory
        {
            get { return _page.BrowseContextFactory; }
            set { _page.BrowseContextFactory = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider
        {
            get { return _page.ServiceProvider; }
            set { _page.ServiceProvider = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<AdditionalLayersProposalResult> SelectedAdditionalLayers => _page.SelectedAdditionalLayers;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Predicate<BrowseResult> BrowseResultFilter { get => _page.BrowseResultFilter; set { _page.BrowseResultFilter = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEqualityComparer<BrowseResult> BrowseResultDuplicateComparer { get => _page.BrowseResultDuplicateComparer; set { _page.BrowseResultDuplicateComparer = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChooseRemovedBrowseResultHandler ChooseRemovedBrowseResult
        {
            get { return _page.ChooseRemovedBrowseResult; }
            set { _page.ChooseRemovedBrowseResult = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DontAskAgain
        {
            get { return _page.DontAskAgain; }
            set { _page.DontAskAgain = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DontAskAgainText
        {
            get { return _page.DontAskAgainText; }
            set { _page.DontAskAgainText = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowDontAskAgain
        {
            get { return _page.ShowDontAskAgain; }
            set { _page.ShowDontAskAgain = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrowseResultPreselectionScoreDelegate BrowseResultPresector
        {
            get { return _page.BrowseResultPresector; }
            set { _page.BrowseResultPresector = value; }
        }

        /// <summary>
        /// Designer-style setup that applies resources and turns off the page-driven caption,
        /// description and image. The constructor sets the same flags again after this call.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAskInsertDekoLayers));
            SuspendLayout();
            ApplyPageCaption = false;
            ApplyPageDescription = false;
            ApplyPageImage = false;
            resources.ApplyResources(this, "$this");
            Name = "DlgAskInsertDekoLayers";
            UsePageCaptionAsTitle = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// The page's factory, service provider and filter references are cleared before base
        /// disposal, so the page no longer holds them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BrowseContextFactory = null;
            ServiceProvider = null;
            BrowseResultFilter = null;
            base.Dispose(disposing);
        }
    }
}
