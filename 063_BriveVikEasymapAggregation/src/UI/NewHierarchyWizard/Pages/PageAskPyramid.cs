/*
 * Wizard page where the user picks a root structure and defines the levels of a new hierarchy in a
 * LayerPyramide control. On entering, the wizard mode decides whether levels may be added and
 * whether the base layer is editable. The pyramid is then filled from the creation info's root
 * structure and topped up until it has as many parts as there are structure infos. The pyramid
 * pulls its data through events: candidate roots come from AvailableRootLayers and are then passed
 * on to outer subscribers, and level names come from the structure infos. On exit, each level's
 * names are copied back into the creation info, surplus infos are removed and the wizard is
 * notified.
 */
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
	#region Usings

using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls;

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
    using System.Windows.Forms;
    using BriveVik.Common.Controls.Localization;
    using BriveVik.Common.Logging;
    using BriveVik.Easymap.Aggregation.Commands.PointStructures;
    using BriveVik.Maps.Aggregation.Layer;
    using BriveVik.Maps.Aggregation.Physical;
    using BriveVik.Maps.Providers;
    using System.Runtime.CompilerServices;
    using BriveVik.Common.CommandSupport;
    using BriveVik.Easymap.Aggregation.Commands;
    using BriveVik.Easymap.Aggregation.Components;
    using BriveVik.Common;
    using BriveVik.WinApi;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Maps.Layout;

	#endregion

	public class PageAskPyramid : NewHierarchyWizardPage
	{
		#region Constructor
		public PageAskPyramid() : base()
		{
			// This call is required by the designer.
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);

			// The alternative hint text replaces the designer text only when point layers are
			// disabled.
			if (!EnablePointLayers)
			{
				panelHinweis.Text = locTextHinweisAltEM100.Value;
			}

			ApplyAutoScaleModeFont(typeof(PageAskPyramid));
		}

		/// <summary>
		/// Fixed to true, so the add-root-layer handler is attached every time the page is entered.
		/// </summary>
		internal static bool EnablePointLayers => true;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				// Clears outer subscribers of the forwarded root request so the disposed page no
				// longer references them.
				AvailableRootsRequested = null;
			}
			base.Dispose(disposing);
        }
        #endregion

        protected override void OnEnterPage()
        {
            base.OnEnterPage();


            // Adding levels is allowed only in best-fit mode. The base layer is editable in
            // best-fit mode and in the mode that asks for the base layer.
            layerPyramide1.ForbidAddLayers = ParentWizard.Mode != NewHierarchyWizard.NewHierarchyModes.NewHierarchyWithBestFitWizard;
            layerPyramide1
                .BaseLayerIsEditable = ParentWizard.Mode == NewHierarchyWizard.NewHierarchyModes.NewHierarchyWithBestFitWizard || ParentWizard.Mode == NewHierarchyWizard.NewHierarchyModes.AskBaseLayer;


            layerPyramide1.Fill(ParentWizard.CreationInfo.RootStructure);


            StructureCreationInfo baseInfo = ParentWizard.CreationInfo.GetStructureInfo(0);

            // For example, 3 structure infos and 1 filled part give toadd 2, so two top levels are
            // added. If toadd is zero or negative, the loop adds nothing and removes nothing.
            int target = ParentWizard.CreationInfo.StructureCreationInfos.Count;
            int toadd = target - layerPyramide1.PartCount;
            for (int i = 0; i < toadd; i++)
            {
                layerPyramide1.AddTop();
            }

            if (EnablePointLayers)
            {
                // Removing the handler before adding it keeps exactly one subscription when the
                // page is entered repeatedly.
                layerPyramide1.AddRootLayerRequested -= layerPyramide1_AddRootLayerRequested;
                layerPyramide1.AddRootLayerRequested += layerPyramide1_AddRootLayerRequested;
            }
        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            // Leaving is blocked when the selected root has a hierarchical key of length n and the
            // pyramid has n or more parts. For example, key length 3 with 3 parts gives 3 > 2 and
            // blocks, while 2 parts pass. District-locations mode is exempt, and when allowUI is
            // false the refusal is silent.
            var root = layerPyramide1.SelectedRoot as EMAggregationStructureComponent;
            if (root != null
                    && root.InformationalHierarchicalKeyLen > 0
                    && layerPyramide1.PartCount > root.InformationalHierarchicalKeyLen - 1)
            {
                if (ParentWizard.Mode != NewHierarchyWizard.NewHierarchyModes.NewDistrictLocationsWizard)
                {
                    if (allowUI)
                    {
                        // The message receives the current part count and the root's caption as
                        // its two format arguments.
                        string msg = string.Format(this.locTextEinfuegenNWeitererEbenenNichtMoeglich.Value, layerPyramide1.PartCount, root.Caption);
                        MessageBox.Show(this, msg, locTextUngueltigeKombination.Value, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return false;
                }
            }

            return base.OnCheckCanExitPage(allowUI);
        }

        protected override void OnExitPage(ExitPageModes m)
        {
            base.OnExitPage(m);

            // 1. set root structure component, but only to receive a structure
            ParentWizard.CreationInfo.RootStructure = layerPyramide1.SelectedRoot;
			// The root layer type is always set to logical layer, whatever root was chosen.
			ParentWizard.CreationInfo.RootLayerType = RootLayerTypes.LogicalLayer;

			var eMRoot = ParentWizard.CreationInfo.RootStructure as EMAggregationStructureComponent;
			// Hierarchical root keys are recorded only for an EM structure component whose key is
			// hierarchical; any other root gives false.
			ParentWizard.CreationInfo.RootKeysAreHierarchical = eMRoot != null && eMRoot.IsKeyHierarchisch;

			// Pyramid level i maps to structure info i. The global level adds the base hierarchy
			// level, so base 2 and i 1 give 3. Only best-fit mode registers the structure name
			// with the caption service at that level.
			for (int i = 0; i < layerPyramide1.PartCount; i++)
            {
                int pyKeyLen = i;
                ParentWizard.CreationInfo.GetStructureInfo(pyKeyLen).SingularEntityName = layerPyramide1.GetSingular(i);
                ParentWizard.CreationInfo.GetStructureInfo(pyKeyLen).PluralEntityName = layerPyramide1.GetPlural(i);
                ParentWizard.CreationInfo.GetStructureInfo(pyKeyLen).StructureName = layerPyramide1.GetStructureName(i);
                int globalLevel = pyKeyLen + ParentWizard.CreationInfo.GetBaseHierarchyLevel();
                if (ParentWizard.Mode == NewHierarchyWizard.NewHierarchyModes.NewHierarchyWithBestFitWizard)
                {
                    StructureCaptionService.SetEntityName(EntityNameArgs.Abteilung, globalLevel, ParentWizard.CreationInfo.GetStructureInfo(pyKeyLen).StructureName);
                }
            }

            // clean up structures
            for (int i = ParentWizard.CreationInfo.StructureCreationInfos.Count - 1; i >= layerPyramide1.PartCount; i--)
            {
                // Removing from the end drops every info beyond the pyramid's part count without
                // shifting the indices still to be visited. For example, 5 infos and 3 parts
                // remove indices 4 and then 3.
                ParentWizard.CreationInfo.StructureCreationInfos.RemoveAt(i);
            }


			// notify the new state
			ParentWizard.OnBasicSettingsMade();
        }

        #region Pyramid content and rules

        /// <summary>
        /// When false, hierarchical-key EM structures whose direct dependent layers still yield
        /// entries after StructuralTree.KeineStandorte are not offered as roots.
        /// </summary>
        public bool AllowHierachicalRootLayer { get; set; }

        /// <summary>
        /// Liste der strukturen, die als Wurzeln des Layers einer neuen Hierarchie in Fragen kommen
        /// </summary>
        public IEnumerable<IGeographicStructure> AvailableRootLayers
        {
            get
            {

                // The list is evaluated lazily, so each enumeration queries the document again.
                // Candidates are skipped if they are base or point-structure logical layers with a
                // missing or read-only structure, or EM components that are not ready.
                // Hierarchical EM components with remaining dependents are skipped as in
                // AllowHierachicalRootLayer, and deleted components are skipped too.
                foreach (IGeographicStructure value in StructureCommonCreationInfoFactory.GetAvailableRootLayers(Document))
                {
                    // Illegal layer-configs, which some of our customers encountered
                    if (value is AggregationBaseLayer && ((value as AggregationBaseLayer).Structure == null || (value as AggregationBaseLayer).Structure.ReadOnly))
                        continue;

                    // Illegal layer-configs, which some of our customers encountered
                    if (value is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer && ((value as BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer) .PointStructure == null || (value as BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer).PointStructure.ReadOnly))
                        continue;

                    EMAggregationStructureComponent eMStruct = value as EMAggregationStructureComponent;
                    // Because && binds tighter than ||, a component that is not Ready is rejected
                    // even when hierarchical roots are allowed.
                    if (eMStruct != null && (!AllowHierachicalRootLayer && eMStruct.IsKeyHierarchisch && StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(eMStruct, Document.AggregationStructureManager.Strukturen)).Count() > 0
                        || !eMStruct.Ready))
                    {
                        // oh nein! hierarchische Baustein-Struktur ist nicht als Root geeignet!
                        continue;
                    }

                    if (value is ILTComponent && (value as ILTComponent).Deleted)
                        continue;


                    yield return value;
                }

            }
        }
        #endregion

        private void PageAskPyramid_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes the value straight through to the pyramid control, which holds the state.
        /// </summary>
        public bool OnlyRootIsEditable
        {
            get
            {
                return this.layerPyramide1.OnlyRootIsEditable;
            }
            set
            {



                this.layerPyramide1.OnlyRootIsEditable = value;
            }
        }
        private IContainer components;
        private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
		private LayerPyramide layerPyramide1;
		private LocalizedText locTextEinfuegenNWeitererEbenenNichtMoeglich;
		private LocalizedText locTextUngueltigeKombination;
		private LocalizedText locTextHinweisAltEM100;

		// NOTE: This procedure is required by the Designer
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PageAskPyramid));
			this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
			this.layerPyramide1 = new BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramide();
			this.locTextEinfuegenNWeitererEbenenNichtMoeglich = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextUngueltigeKombination = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextHinweisAltEM100 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.panelHinweis.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHinweis
			// 
			resources.ApplyResources(this.panelHinweis, "panelHinweis");
			this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHinweis.Name = "panelHinweis";
			// 
			// layerPyramide1
			// 
			resources.ApplyResources(this.layerPyramide1, "layerPyramide1");
			this.layerPyramide1.BaseLayerIsEditable = true;
			this.layerPyramide1.ForbidAddLayers = false;
			this.layerPyramide1.Name = "layerPyramide1";
			this.layerPyramide1.OnlyRootIsEditable = false;
			this.layerPyramide1.SelectedRoot = null;
			this.layerPyramide1.AvailableRootsRequested += new System.EventHandler<BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramide.AvailableRootsRequestedArgs>(this.layerPyramide1_AvailableRootsRequested);
			this.layerPyramide1.StrukturMetadataRequested += new System.EventHandler<BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramide.StrukturMetadataRequestedArgs>(this.layerPyramide1_StrukturMetadataRequested);
			// 
			// locTextEinfuegenNWeitererEbenenNichtMoeglich
			// 
			resources.ApplyResources(this.locTextEinfuegenNWeitererEbenenNichtMoeglich, "locTextEinfuegenNWeitererEbenenNichtMoeglich");
			// 
			// locTextUngueltigeKombination
			// 
			resources.ApplyResources(this.locTextUngueltigeKombination, "locTextUngueltigeKombination");
			// 
			// locTextHinweisAltEM100
			// 
			resources.ApplyResources(this.locTextHinweisAltEM100, "locTextHinweisAltEM100");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.layerPyramide1);
			this.Controls.Add(this.panelHinweis);
			this.LtHelpProviderEntry = "PageAskPyramid";
			this.Name = "PageAskPyramid";
			this.Resize += new System.EventHandler(this.PageAskPyramid_Resize);
			this.panelHinweis.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #region Layer pyramid actions

        /// <summary>
        /// Base hierarchy level seen by the previous metadata request. The start value of -1 makes
        /// the first request in best-fit mode initialise the names.
        /// </summary>
        int m_nLastBaseHierarchyLevel = -1;

        private void layerPyramide1_StrukturMetadataRequested(object sender, LayerPyramide.StrukturMetadataRequestedArgs e)
        {
            // Stores the current selection into the creation info before the level's names are
            // read.
            ParentWizard.CreationInfo.RootStructure = layerPyramide1.SelectedRoot;



            StructureCreationInfo sci = ParentWizard.CreationInfo.GetStructureInfo(e.LayerNr);

            int baseHierarchyLevel = CreationInfo.GetBaseHierarchyLevel();
            int level = baseHierarchyLevel + e.LayerNr;

            // Names are reinitialised only in best-fit mode and only when the base level differs
            // from the stored one. The stored level is updated on every request, so only the first
            // request after a change calls InitNames. For example, base 1 with LayerNr 2
            // initialises level 3.
            if (baseHierarchyLevel != m_nLastBaseHierarchyLevel && ParentWizard.Mode == NewHierarchyWizard.NewHierarchyModes.NewHierarchyWithBestFitWizard)
            {
                sci.InitNames(level);
            }


            e.SingularName = sci.SingularEntityName;
            e.PluralName = sci.PluralEntityName;
            e.StructureName = sci.StructureName;

            m_nLastBaseHierarchyLevel = baseHierarchyLevel;
        }

        /// <summary>
        /// Raised after the page has put its own candidates into e.AvailableRoots, so subscribers
        /// can replace or filter them.
        /// </summary>
        public event EventHandler<LayerPyramide.AvailableRootsRequestedArgs> AvailableRootsRequested;

        private void layerPyramide1_AvailableRootsRequested(object sender, LayerPyramide.AvailableRootsRequestedArgs e)
        {
            e.AvailableRoots = this.AvailableRootLayers;

            if (AvailableRootsRequested != null)
            {
                AvailableRootsRequested(this, e);
            }
        }


        private void layerPyramide1_AddRootLayerRequested(object sender, EventArgs e)
        {
            var cmdKundenebeneEinfuegen = new CommandKundenebeneEinfuegen(this.Document);
            cmdKundenebeneEinfuegen.ShowInsertLayers = false;
            cmdKundenebeneEinfuegen.Update(this);

            // If the insert command is hidden or disabled after Update, the page only beeps and
            // leaves the pyramid unchanged.
            if (!cmdKundenebeneEinfuegen.Visible || cmdKundenebeneEinfuegen.Enabled == false)
            {
                WinApi.Win32.MessageBeep(48u);
            }
            else
            {
                try
                {

                    // A snapshot taken before the command lets the first structure missing from it
                    // afterwards be treated as the inserted one. If no new structure appears, the
                    // pyramid keeps its content.
                    var currentStructures = this.Document.AggregationStructureManager.Items.ToArray();
                    cmdKundenebeneEinfuegen.ExecuteAsync(this, false).AssertCompleted();

                    var newComponent = this.Document.AggregationStructureManager.Items.Except(currentStructures).FirstOrDefault() as IGeographicStructure;
                    if (newComponent != null)
                        layerPyramide1.Fill(newComponent);

                }
                catch (Exception ex)
                {
                    // Failures from the command are traced and not rethrown, so the wizard stays
                    // open.
                    TraceHelper.TraceError(ex);
                }
            }
        }
        #endregion
    }
}
