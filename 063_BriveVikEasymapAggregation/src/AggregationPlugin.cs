/*
 * Wires the aggregation features into the host application. The constructor does one-time setup:
 * it registers a checkbox command, the ".dmp" open format, formatting and drag-and-drop stubs,
 * upgrade fix items, global settings, a layer-UI delegate and metrics. Initialize hands these to a
 * plugin manager, and UnInitialize takes them back. Between the two calls, each added document
 * gets an AggregationPluginState from the manager's per-document store, attached on add and
 * detached and disposed when the document closes. The command handlers read that state through the
 * manager, so they depend on Initialize having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.Upgrade;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.Aggregation.Conversion;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.DataDragDrop;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.UI.TypeConverters;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation
{
	/// <summary>
	/// The constructor does global setup once per instance, and Initialize and UnInitialize bind
	/// the plugin to and from one manager.
	/// </summary>
	internal class AggregationPlugin : IEMPlugin
	{
		#region Fields

		/// <summary>
		/// Checkbox command whose Update handler shows it and checks it only for documents that
		/// have aggregation state.
		/// </summary>
		private EMRegisteredCommand m_cmdOpenDistriktansicht;

		/// <summary>
		/// Set by Initialize and cleared by UnInitialize; every state lookup goes through it.
		/// </summary>
		private EMPluginManager m_Manager;
		/// <summary>
		/// Built in the constructor and added to or removed from the manager's open formats as the
		/// plugin is bound or unbound.
		/// </summary>
		private FileFormatInfo m_FormatInfo;

		#endregion

		#region Constructors

		public AggregationPlugin()
		{
			#region Initialisierung

			Initializer.Initialize();

			#region Registierung der Befehle

			// CheckBox type is needed because Update sets Checked to mirror whether the district
			// view is open.
			m_cmdOpenDistriktansicht = new EMRegisteredCommand(EMRegisteredCommandType.CheckBox, AggregationPluginResources.Gebietsorganisation);
			m_cmdOpenDistriktansicht.Click += cmdOpenDistriktansicht_Click;
			m_cmdOpenDistriktansicht.Update += cmdOpenDistriktansicht_Update;

			#endregion

			// Formate zum Öffnen von Dateien registrieren
			m_FormatInfo = new FileFormatInfo(
				Conversion.Conversion_Resources.DmpFilefilter,
				"*.dmp",
				".dmp",
				OpenOldDmpFileHandler);
			// Makes ".dmp" the default format in the application's open file list.
			m_FormatInfo.IsDefaultFileFormat = true;

			// Paired with Unregister in Dispose, the only registration that Dispose reverses.
			HierarchicalKeyFormatting.Register();
			CreateStructureByDragDropStub.Register();
			CreatePunktebeneByDragDropStub.Register();

			Initializer.Initialize();

			#endregion

			#region UpgradeWizard

			// Upgradewizard
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal.LinkedReferenceIntegrityCheckedDataSourceUpgradeItem());
			// Fix items are only appended here, and neither Dispose nor UnInitialize removes them.
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Commands.UpgradeFixStrukturEinschiebenHatBindungenDoppeltEingefuegt());
			UpgradeWizard.UpgradeFixItems.Add(new Commands.Tabellen.Internal.Upgrade.AddMissingBasisdatenViewBindings());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Factories.UpgradeFixClearReferenceValueChanginConverters());				
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.References.UpgradeItemCorrectNonIdentityInvariantColumns());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Commands.UpgradeFixStrukturEinschiebenFalscheHierarchischeReferenztabelle());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Factories.UpgradeInsetAutokopplungen());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Bindings.PointStructures.UpgradeCreateMissingLoeschweitergabeBinding());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Components.PropertyPages.UpgradeConvertColumnNamesToColumnCaptions());
			UpgradeWizard.UpgradeFixItems.Add(new BriveVik.Easymap.Aggregation.Data.UpgradeItemCorrectLinkedDistinctDataSourceWrapperExpressions());
            UpgradeWizard.UpgradeFixItems.Add(new UpgradeApplyPointStructureDmxFiles());

            #endregion

            // Aggregation-Kern einrichten
            GlobalSettings.Current.AggregationSettings = AggregationGlobalSettings.Instance;

			#region Statics setzen

			// Installs the delegate that the geographic layer UI calls to find aggregation roots.
			InitStatics();

			#endregion

			EMMetricsRegistry.RegisterEmMetrics();
		}

		#endregion
		
		public void Dispose()
		{
			HierarchicalKeyFormatting.Unregister();
		}

		/// <summary>
		/// The manager is stored before the event subscriptions, because the handlers look up
		/// document state through it.
		/// </summary>
		public void Initialize(EMPluginManager manager)
		{
			m_Manager = manager;
			manager.RegisteredCommands.Add(m_cmdOpenDistriktansicht);

			m_Manager.Application.Documents.Added += Documents_Added;

			// Shares the manager with the static helper, which throws if a different manager is
			// already held.
			AggregationPluginExtensions.SetEMPluginManager(m_Manager);

			manager.Application.OpenFileFormats.Add(m_FormatInfo);

			Components.GrundkartenWechseln.GrundkarteWechselnAdapter.AttachToMapChangeCommand();
		}

        /// <summary>
        /// Undoes Initialize. After m_Manager is cleared, Update hides the command because its
        /// null-conditional lookup yields no state.
        /// </summary>
        public void UnInitialize(EMPluginManager manager)
		{
            Components.GrundkartenWechseln.GrundkarteWechselnAdapter.DetachToMapChangeCommand();
			manager.Application.Documents.Added -= Documents_Added;
			manager.Application.OpenFileFormats.Remove(m_FormatInfo);
			manager.RegisteredCommands.Remove(m_cmdOpenDistriktansicht);
			m_Manager = null;
		}

		/// <summary>
		/// Reuses a state the manager already holds for the document and creates and stores one
		/// only when none exists. It then attaches the state and watches for closing.
		/// </summary>
		private void OnDocumentAdded(EMDocument doc)
		{
			AggregationPluginState docData = m_Manager.GetDocumentState(this, doc) as AggregationPluginState;
			if (docData == null)
			{
				docData = new AggregationPluginState();
				m_Manager.SetDocumentState(this, doc, docData);
			}

			docData.Attach(doc);
			doc.Closing += doc_Closing;
		}

		/// <summary>
		/// Tears down the document's state and unsubscribes. Senders that are not documents are
		/// ignored, and the cancel flag is not inspected.
		/// </summary>
		private void doc_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            var doc = sender as EMDocument;

		    if (doc == null)
            {
                return;
            }

            OnDocumentRemoved(doc);
			doc.Closing -= doc_Closing;
		}

		/// <summary>
		/// Detaches before removing and disposing the state. A document without state is left
		/// untouched.
		/// </summary>
		private void OnDocumentRemoved(EMDocument doc)
		{
			AggregationPluginState docData = m_Manager.GetDocumentState(this, doc) as AggregationPluginState;
			if (docData != null)
			{
				docData.Detach();
				m_Manager.RemoveDocumentState(this, doc);
				docData.Dispose();
			}
		}

		/// <summary>
		/// The added document arrives as the sender, not in the event args.
		/// </summary>
		private void Documents_Added(object sender, EventArgs e)
		{
			var doc = sender as EMDocument;

			if (doc != null)
            {
                OnDocumentAdded(doc);
            }
		}

		/// <summary>
		/// Each open request gets its own DmpConversion, so no conversion state carries over
		/// between files.
		/// </summary>
		public void OpenOldDmpFileHandler(object sender, FileFormatArgs e)
		{
			var conversion = new DmpConversion();
			conversion.OpenFileHandler(sender, e);
		}

		/// <summary>
		/// The pattern match also declares command. A sender that is not a registered command
		/// leaves visibility unchanged.
		/// </summary>
		private void cmdOpenDistriktansicht_Update(object sender, EMRegisteredCommandArgs e)
		{
			var docData = m_Manager?.GetDocumentState(this, e.Document) as AggregationPluginState;
			if (!(sender is EMRegisteredCommand command))
            {
                return;
            }

            // Without a document or its state the toggle is hidden; a document with state shows it
            // again.
            if (docData == null || e.Document == null)
			{
				command.Visible = false;
				return;
			}

			command.Visible = true;
			command.Checked = docData.IsDistriktansichtOpen(); ;
		}

		/// <summary>
		/// Toggles the view: an open view is closed, otherwise it is opened with the flag true.
		/// Without state nothing happens.
		/// </summary>
		private void cmdOpenDistriktansicht_Click(object sender, EMRegisteredCommandArgs e)
		{
			var docData = m_Manager.GetDocumentState(this, e.Document) as AggregationPluginState;
			if (docData == null)
			{
				return;
			}

			if (docData.IsDistriktansichtOpen())
			{
				docData.OnCmdCloseDistriktansicht();
			}
			else
			{
				docData.OnCmdOpenDistriktansicht(true);
			}
		}

		private void InitStatics()
		{
			// Um spezielle geographische Strukturen auszuschließen/zuzulassen, dies hier aktivieren
			EMGeographicLayerControlUI.FillAggregationHierarchicalRoots = (doc, gl) => {
			    // A null document or structure manager passes null structures on to
			    // GetRootsForLayer.
			    var structures = doc?.AggregationStructureManager?.Items.Cast<IGeographicStructure>();

			    return BriveVik.Easymap.Aggregation.Components.HierarchieSupport.AggregationStructureHierarchieSupport.GetRootsForLayer(structures, gl);
            };
		}
	}

    /// <summary>
    /// Holds the manager for static access from code outside the plugin instance.
    /// </summary>
    static class AggregationPluginExtensions
    {
        private static EMPluginManager s_manager;

        /// <summary>
        /// Null is always accepted and clears the field, and setting the same manager again is
        /// allowed. If manager A is held and B is passed, it throws and A stays.
        /// </summary>
        internal static void SetEMPluginManager(EMPluginManager manager)
        {
            if (s_manager != null && manager != null && s_manager != manager)
            {
                throw new InvalidOperationException("102823052011");
            }
            s_manager = manager;
        }
        /// <summary>
        /// Extension form of the document's AggregationStructureManager property.
        /// </summary>
        public static AggregationStructureManager GetAggregationStructureManager(this EMDocument doc)
        {
            return doc.AggregationStructureManager;
        }
    }
}
