using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

using BriveVik.Data.Common;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Factories;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	/// <summary>
	/// Dialog for the creation of class hierarchies
	/// </summary>
	class NewHierarchyWizard : WizardDialog
	{
		/// <summary>
		/// Die Ebenenspezifische Eigenschaften eines Wizard-Dialogs
		/// </summary>
		StructureCommonCreationInfo m_creationInfo;
		/// <summary>
		/// The modus of the structure editor.
		/// </summary>
		private NewHierarchyModes m_mode;
		
		/// <summary>
		/// The document for which the hierarchy is to be created.
		/// </summary>
		private EMDocument m_doc;

		private AggregationStructure.AggregationStructureTypes m_structureType;
		private IContainer components;
		protected StructureCommonCreationInfoFactory m_sccif;

		/// <summary>
		/// Only for Init of the Wizard - do not use during runtime!
		/// </summary>
		protected int nCurrentEbene;
		protected int nCurrentHierarchyLevel;

		#region Pages

		protected Pages.PageAskPyramid pagePyramide = new Pages.PageAskPyramid();
		protected Pages.PageAskInsertLayers pageFinish = new Pages.PageAskInsertLayers();

		/// <summary>
		/// Constructor.
		/// </summary>
		public NewHierarchyWizard()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers.
			//
			InitializeComponent();

			Pages.Add(pagePyramide);
			Pages.Add(pageFinish);
		}

		/// <summary>
		/// Releases the resources that are used by the object.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			StructurePagesInserted = null;

			if (disposing && components != null)
				components.Dispose();

			base.Dispose( disposing );
		}

		#endregion
		#region Provide properties for additional operations
        public  StructureCommonCreationInfo CreationInfo { get { return m_creationInfo; }
            set { m_creationInfo = value; } }

		/// <summary>
		/// Method for creation of pages.
		/// Most pages are created via T()
		/// </summary>
		/// <typeparam name="T">the dialog type to be created</typeparam>
		/// <returns>the created page fully initialized with common values</returns>
		private T CreateWizPage<T>()
			where T : WizardPage, new()
		{
			bool bLocations = (m_structureType == AggregationStructure.AggregationStructureTypes.PointStructure);

			if (typeof(T)==typeof(PageAskGivenReference))
				return (bLocations ? new Pages.DistrictLocations.PageAskGivenLocationReference() as T : new PageAskGivenReference() as T);
			if (typeof(T) == typeof(PageAskGivenDistrictData))
				return (bLocations ? new Pages.DistrictLocations.PageAskGivenLocationData() as T : new PageAskGivenDistrictData() as T);
			if (typeof(T) == typeof(PageAskUpdateModeDistrictData))
				return (bLocations ? new Pages.DistrictLocations.PageAskUpdateModeLocationData() as T : new PageAskUpdateModeDistrictData() as T);

			return new T();
		}

		public T GetTypedPage<T>() where T: WizardPage
		{
			foreach (WizardPage p in Pages)
				if (p.GetType()==typeof(T))
					return (T)p;

			return null;
		}

		private void RemoveAndDisposePage(WizardPage p)
		{
			Pages.Remove(p);
			p.Dispose();
		}

		#region Mode property

		/// <summary>
		/// Calls the appropriate wizard dialog. Setting this property must be deferred until the doc and the structureType are available.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NewHierarchyModes Mode
		{
			// Mode starts as FullHierarchyWizard; the setter refuses a second change, so it can be
			// switched to another mode only once after construction.
			get { return m_mode; }
			set
			{
				// Assigning FullHierarchyWizard is a no-op, because it is already the default and
				// needs no page changes.
				if (value == NewHierarchyModes.FullHierarchyWizard)
					return;

				// The page list is rebuilt below, which only works before the dialog has been
				// shown.
				if (Visible)
					throw new InvalidOperationException("Einstellung kann nur vor Erstellung des Dialogs gemacht werden.");
				// The modes below need the creation info built from Document and StructureType, so
				// Document must already be set.
				if (Document == null)
					throw new InvalidOperationException("Einstellung kann nur nach Setzen des Document gemacht werden.");

				if (m_mode != NewHierarchyModes.FullHierarchyWizard)
					throw new InvalidOperationException("Der Modus kann nur einmalig nach Erstellung des Objekts geändert werden.");

				m_mode = value;

				if (m_mode == NewHierarchyModes.AskReference) 
				{

					// same as in full wizard
					CreateStructureCommonCreationInfo();
					// Inserts the structure pages first, so the update-mode page can then be put
					// in front of them at index 0.
					OnBasicSettingsMade();

					// Remove Pyramide & Finish-Page
					RemoveAndDisposePage(pagePyramide);
					RemoveAndDisposePage(pageFinish);
					PageAskUpdateModeReference pAUM = CreateWizPage<PageAskUpdateModeReference>();
					Pages.Insert(0, pAUM);
					// Skip is captured once here, from ShouldSkip as it stands at insertion time.
					pAUM.Skip = pAUM.ShouldSkip;
					/// verbleibende Seiten sinds:  UpdateModeReference-Page, GivenReferenceSingle-Page
					TraceHelper.Assert(Pages.Count==2);
					// Only the last page may finish, so the user always passes through the
					// reference page.
					Pages[0].CanFinish=false;
					Pages[1].CanFinish=true;

					/// Changes in page
					PageAskGivenReference pAGR = Pages[1] as PageAskGivenReference;
					TraceHelper.Assert(pAGR != null);
					if (pAGR != null)
					{
						AggregationDocWideProperties agProps = Document.GetAggregationState().DocumentWideProperties;
						pAGR.AllowChangeMehrfachzuordnung = agProps.AllowChangeMehrfachzuordnungMode;
						// In this mode only the reference is edited, so district data is not shown
						// on the page.
						pAGR.RespectDistrictData = false;
					}
				}
				
				if (m_mode == NewHierarchyWizard.NewHierarchyModes.AskDistrictData) 
				{
					CreateStructureCommonCreationInfo();
					OnBasicSettingsMade();
					// Remove Pyramide & Finish-Page
					RemoveAndDisposePage(pagePyramide);
					RemoveAndDisposePage(pageFinish);
					PageAskUpdateModeDistrictData pAUM = CreateWizPage<PageAskUpdateModeDistrictData>();
					Pages.Insert(0, pAUM);
					pAUM.Skip = pAUM.ShouldSkip;
                    // For point structures a placement page follows each data page, so the count
                    // of two pages does not hold.
                    if (m_structureType != AggregationStructure.AggregationStructureTypes.PointStructure)
					{
						/// verbleibende Seiten sinds:  UpdateModeReference-Page, GivenReferenceSingle-Page
						TraceHelper.Assert(Pages.Count == 2);
						Pages[0].CanFinish = false;
						Pages[1].CanFinish = true;
					}
				}

				if (m_mode == NewHierarchyModes.AskBaseLayer) 
				{
					// The pyramid page stays as the first page, so the base-layer update page is
					// placed behind it at index 1.
					RemoveAndDisposePage(pageFinish);
					/// We are only allowed to modify the root layer
					pagePyramide.OnlyRootIsEditable = true;
					/// Modus für Baselayer besorgen
					PageAskUpdateModeBaseLayer pBL = CreateWizPage<PageAskUpdateModeBaseLayer>();
					Pages.Insert(1, pBL);

					/// Account for skipped Pyramid-Page with (Hierarchy=false)
                    TraceHelper.Assert(Pages.Count == 2);
					// With the finish page gone, the pyramid page cannot end the wizard; the
					// update-mode page at index 1 has to be reached.
					Pages[0].CanFinish=false;
				}

				if (m_mode == NewHierarchyModes.NewDistrictLocationsWizard
                    || m_mode == NewHierarchyModes.GenerateDistrictLocationsWizard)
				{
					CreateStructureCommonCreationInfo();
					OnBasicSettingsMade();

					// Both location modes are valid only for point structures.
					if (StructureType != AggregationStructure.AggregationStructureTypes.PointStructure)
						throw new InvalidOperationException("StructureType!=Locations");
			
					RemoveAndDisposePage(pagePyramide);

					// The location-specific finish page replaces the generic one at the same
					// index, keeping the page order.
					int iFinalPage = Pages.IndexOf(pageFinish);
					RemoveAndDisposePage(pageFinish);
					pageFinish = new PageAskInsertLocationLayers();
					Pages.Insert(iFinalPage, pageFinish);
				}

				if(m_mode == NewHierarchyModes.InsertIntoMapsOnly)
				{
					RemoveAndDisposePage(pagePyramide);
					TraceHelper.Assert(Pages.Count == 1);
					// Only the finish page remains, so it must be able to finish on its own.
					WizardMode = WizardModes.NonHierarchical;
					Pages[0].CanFinish=true;
				}

				if (m_mode == NewHierarchyModes.CaptionsAndInsertMapsOnly)
				{
					///For panel "Create new layer" only
					pagePyramide.Description = ltPagePyramideDescriptionAlt.Value;
					pagePyramide.AllowHierachicalRootLayer = true;
				}
		
			}
		}

		#endregion
		#region Document property

		/// <summary>
		/// The document affected by the wizard.
		/// </summary>
		public EMDocument Document
		{
			get { return m_doc; }
			set
			{
				m_doc = value;
				// Builds the creation info as soon as the document is known; this needs
				// StructureType to be set first, which its setter enforces.
				CreateStructureCommonCreationInfo();
			}
		}

		#endregion
		#region StructureType property

		/// <summary>
		/// The structure type to be created.
		/// </summary>
		public AggregationStructure.AggregationStructureTypes StructureType
		{
			get { return m_structureType; }
			set
			{
				// The factory reads StructureType when it is first created, so a later change
				// would not reach the creation info.
				if (m_doc != null)
					throw new InvalidOperationException("Property muss vor der Document-Property gesetzt werden.");
				m_structureType = value;
			}
		}

		private void CreateStructureCommonCreationInfo()
		{
			// Does nothing until Document is set, and keeps an existing CreationInfo, so repeated
			// calls never replace it.
			if (Document == null)
				return;

			/// Erstellen falls nicht gegeben
			if (CreationInfo != null)
				return;

			if (m_sccif == null)
			{
				m_sccif = new StructureCommonCreationInfoFactory();
				m_sccif.Document = this.Document;
				m_sccif.StructureType = this.StructureType;
			}

			// A factory created once is reused for every later call.
			m_creationInfo = m_sccif.Create();
		}
		#endregion

		#endregion
		#region Dialog User Events

		/// <summary>
		/// Inserts the structure pages behind the pyramid page once the basic settings are made.
		/// </summary>
		protected internal virtual void OnBasicSettingsMade()
		{
			// Not for the base layer mode
			if (Mode == NewHierarchyModes.AskBaseLayer)
				return;

			int nAddBehind = Pages.IndexOf(pagePyramide);
			nCurrentEbene = 0;
			// Starts at the depth of the chosen root: a root with two aggregation layers below it
			// gives level 2.
			nCurrentHierarchyLevel = CreationInfo.GetBaseHierarchyLevel();
			AddNewStructurePages(nAddBehind);

			/// Richtige nächste Seite
			/// wenn man die letzten wieder löscht und das ganze nochmal von 0 hinzufügt, kam sonst am Ende ein Fehler
			int iAfterPyramide = Pages.IndexOf(pagePyramide) + 1;
			// Computed again after the insertion, since the pages were removed and re-added and
			// the old index may no longer be valid.
			NextPage = Pages[iAfterPyramide];
		}

		/// <summary>
		/// Removes every page behind nAddBehind except the finish page, then lets subscribers
		/// insert their own pages.
		/// </summary>
		private void AddNewStructurePages(int nAddBehind)
		{
			// Remove all Pages behind the Pyramide-Page 
			for (int i = Pages.Count - 1; i >= nAddBehind + 1; i--)
				if (Pages[i] != pageFinish)
					RemoveAndDisposePage(Pages[i]);
	
			// eigentliche Logik
			if (StructurePagesInserted!=null)
				StructurePagesInserted(this, EventArgs.Empty);

			// zusätzliche Logik
			OnStructureBasicSettingsMade();
		}
		public event EventHandler StructurePagesInserted;

		internal void OnStructureBasicSettingsMade()
		{
			int iAddBehind = Pages.IndexOf(pagePyramide);
			
			// Runs the same cleanup again, because StructurePagesInserted handlers may have added
			// pages that this method rebuilds.
			for (int i=Pages.Count-1; i >= iAddBehind+1; i--)
				if (Pages[i]!=pageFinish)
					RemoveAndDisposePage(Pages[i]);
			
			// Location generation needs no per-level data or reference pages.
			if(m_mode == NewHierarchyModes.GenerateDistrictLocationsWizard)
				return;

			// Adds one data page per level, followed by a placement page for point structures, in
			// level order.
			for (int k=0; k < CreationInfo.StructureCreationInfos.Count; k++)
			{

				/// Should hierarchy levels be explicitely specified ?
				if (m_mode == NewHierarchyModes.AskReference 
					|| m_mode == NewHierarchyModes.CaptionsAndInsertMapsOnly)
					break;
				PageAskGivenDistrictData pagaReference = CreateWizPage<Pages.PageAskGivenDistrictData>();
				pagaReference.AllowOnlyTableMode = (m_mode == NewHierarchyModes.AskDistrictData);
				pagaReference.EbenenID = k;
				// The pre-increment makes each page land directly after the previous one, keeping
				// the level order.
				Pages.Insert(++iAddBehind, pagaReference);

				if (m_structureType == AggregationStructure.AggregationStructureTypes.PointStructure)
				{
					/// Where to place the districts ?
					Pages.DistrictLocations.PageAskLocationPlatzierung pagaLocAff = CreateWizPage<Pages.DistrictLocations.PageAskLocationPlatzierung>();
					pagaLocAff.EbenenID = k;
					Pages.Insert(++iAddBehind, pagaLocAff);
				}
			}

			/// References ?
			for (int k=0; k < CreationInfo.StructureCreationInfos.Count; k++)
			{
				/// Should hierarchy levels be explicitely specified ?
				if (m_mode == NewHierarchyModes.AskDistrictData 
					|| m_mode == NewHierarchyModes.CaptionsAndInsertMapsOnly)
					break;
				PageAskGivenReference pagaReference = CreateWizPage<Pages.PageAskGivenReference>();
				pagaReference.EbenenID = k;
				pagaReference.AllowOnlyTableMode = m_mode == NewHierarchyModes.AskReference;
				Pages.Insert(++iAddBehind, pagaReference);
			}

			/// Change standard-nextpage
			if (m_mode == NewHierarchyModes.AskReference || m_mode == NewHierarchyModes.AskDistrictData)
				NextPage = Pages[0];
		}

		public event EventHandler UpdateModeChanged;

		internal void OnUpdateModeChanged()
		{
			foreach (object o in Pages)
			{
				PageAskGivenReference p = o as PageAskGivenReference;
				// The extra settings appear only in AskReference mode, and only for new or
				// merge-replace updates.
				if (p != null)
					p.ShowSonstigeEinstellungen =
						m_mode == NewHierarchyModes.AskReference
						&& (p.ThisStructureCreationInfo.UpdateMode == UpdateModes.NewTable || p.ThisStructureCreationInfo.UpdateMode == UpdateModes.MergeReplaceOld);
			}

			if (UpdateModeChanged != null)
				UpdateModeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Advances the level counters and rebuilds the pages behind the calling page.
		/// </summary>
		internal void OnInsertMoreStructures(WizardPage pageCalledFrom)
		{
			int nAddBehind = Pages.IndexOf(pageCalledFrom);
			nCurrentEbene++;
			nCurrentHierarchyLevel++;
			AddNewStructurePages(nAddBehind);
			NextPage = Pages[nAddBehind + 1];
		}


		#endregion
		#region Code-Behind-Interface, lives completely here


		/// <summary>
		/// With silent true the data source is created without this dialog as owner. The name is
		/// recorded so it can be deleted later; null is returned when creation fails or is
		/// cancelled.
		/// </summary>
		public DataSource AddTemporaryDataSource(bool silent = false)
		{
			DataSource ds;

            if (!silent)
                ds = Commands.Internal.TemporaryDataTableManager.CreateTemporaryDataSource(Document, this);
            else
                ds = Commands.Internal.TemporaryDataTableManager.CreateTemporaryDataSourceSilent(Document);

			if (ds != null)
			{
				m_temporaryDataSources.Add(ds.Name);
				return ds;
			}
			return null;
		}

		public DataSource AddTemporaryClipboardDataSource()
		{
			DataSource ds = Commands.Internal.TemporaryDataTableManager.CreateTemporaryClipboardDataSource(Document, this);

			if (ds != null)
			{
				m_temporaryDataSources.Add(ds.Name);
				return ds;
			}
			return null;
		}

        public DataSource AddLinkedDataSource()
        {
            DocumentHelper.ShowImportWizardArgs args = new DocumentHelper.ShowImportWizardArgs(Document.MainForm, Document, true);
            if (!DocumentHelper.ShowImportWizard(args))
                return null;
            // Imported sources are tracked apart from temporary ones, because they are deleted
            // only when nothing in the document uses them.
            m_createdLinkedDataSources.Add(args.DataSource.Name);
            DocumentHelper.CreateNewDataSource(Document, args.DataSource, false);
            return args.DataSource;
        }

		public bool CreateTemporaryDataSourceSupported 
		{ 
			get { return true; }
		}

		public bool IsTemporaryDataSource(ILTComponent ds)
		{
            return (ds != null) && m_temporaryDataSources.Contains(ds.Name);
		}

		private List<string> m_temporaryDataSources = new List<string>();
        private List<string> m_createdLinkedDataSources = new List<string>();

		/// <summary>
		/// Temporary sources are always deleted, while imported ones are deleted only when unused.
		/// Both lists are cleared afterwards.
		/// </summary>
		public void DeleteTemporaryDataSources()
		{
			foreach (string dsName in m_temporaryDataSources)
			{
				Commands.Internal.TemporaryDataTableManager.DeleteTemporaryDataSource(Document, dsName);
			}
			m_temporaryDataSources.Clear();

            foreach (string dsName in m_createdLinkedDataSources)
            {
                if (!Commands.Internal.TemporaryDataTableManager.IsDataSourceUsed(Document, dsName))
                {
                    Commands.Internal.TemporaryDataTableManager.DeleteTemporaryDataSource(Document, dsName);
                }
            }
            m_createdLinkedDataSources.Clear();
		}

		/// <summary>
		/// Names not created by this wizard are ignored.
		/// </summary>
		public void DeleteTemporaryDataSource(string dsName)
		{
			if (m_temporaryDataSources.Contains(dsName))
			{
				m_temporaryDataSources.Remove(dsName);
				Commands.Internal.TemporaryDataTableManager.DeleteTemporaryDataSource(Document, dsName);
			}

            if (m_createdLinkedDataSources.Contains(dsName))
            {
                m_createdLinkedDataSources.Remove(dsName);
                if (!Commands.Internal.TemporaryDataTableManager.IsDataSourceUsed(Document, dsName))
                {
                    Commands.Internal.TemporaryDataTableManager.DeleteTemporaryDataSource(Document, dsName);
                }
            }
		}

        #endregion

        #region Windows Form Designer generated code

		private BriveVik.Common.Controls.Localization.LocalizedText ltPagePyramideDescriptionAlt;

        /// <summary>
        /// Die für die Designerunterstützung erforderliche Methode. Der Inhalt der
        /// Methoden dürfen nicht mit dem Code-Editor geändert werden.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewHierarchyWizard));
			this.ltPagePyramideDescriptionAlt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.SuspendLayout();
			// 
			// ltPagePyramideDescriptionAlt
			// 
			resources.ApplyResources(this.ltPagePyramideDescriptionAlt, "ltPagePyramideDescriptionAlt");
			// 
			// NewHierarchyWizard
			// 
			this.AcceptButton = this.btnNext;
			resources.ApplyResources(this, "$this");
			this.Name = "NewHierarchyWizard";
			this.ResumeLayout(false);

		}

        #endregion

		public enum NewHierarchyModes
		{
			/// <summary>
			/// e.g after AdaptAggregationView
			/// </summary>
			FullHierarchyWizard,
			/// <summary>
			/// e.g. Select & update Reference.
			/// </summary>
			AskReference,
			/// <summary>
			/// e.g. Select & update Districtdata
			/// </summary>
			AskDistrictData,
			/// <summary>
			/// e.g. in context-menu "administrate hierarchy"
			/// </summary>
			AskBaseLayer,
			/// <summary>
			/// New Districtlocations Wizard from New Districts
			/// </summary>
			NewDistrictLocationsWizard,
            /// <summary>
            /// Generate DistrictLocations from districts of district layer
            /// </summary>
            GenerateDistrictLocationsWizard,
			/// <summary>
			/// from new lazer-points
			/// </summary>
            InsertIntoMapsOnly,
			/// <summary>
			/// From datenquelle-Dialog, to create and add a new layer to a map
			/// </summary>
            CaptionsAndInsertMapsOnly,
			/// <summary>
			/// New hierarchy whose levels are filled by the best-fit (optimization) wizard; the base
			/// layer stays editable and no further levels can be added.
			/// </summary>
			NewHierarchyWithBestFitWizard,
		}
	}
}
