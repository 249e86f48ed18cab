using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Comparison;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Lädt die Zuordnung der Bausteine zu den Distrikten der Ebene neu: der Wizard fragt nach der Zuordnungstabelle
    /// (oder der integrierten Zuordnung) und dem Modus, dann wird die Zuordnung der Ebene ausgetauscht oder mit der
    /// bisherigen zusammengeführt. Das ist ein Undo-Schritt.
    /// </summary>
    [System.ComponentModel.Category(Command_Resources.Kat_Bearbeiten_Zuordnungen)]
    [CommandOrdinal(2)]
    public class CommandZuordnungLaden : AggregationStructureCommand, IProgressReporter
    {
        public CommandZuordnungLaden(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandZuordnungLadenDesc))
        {
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.ZuordnungLaden;
        }

        protected override bool CalcEnabled
        {
            get { return base.CalcEnabled && Struktur != null && !Struktur.ReadOnly; }
        }

        /// <summary>
        /// Läuft, sobald die neue Zuordnung an der Struktur hängt, noch innerhalb des Undo-Schritts.
        /// </summary>
        protected virtual void OnAfterSetNewReferenceRaw()
        {
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            if (CancelExecution(executeArgs))
                return;
            // Der Wizard braucht ein Fenster; ohne (z. B. Makro-Testlauf) ist der Befehl nicht ausführbar.
            if (executeArgs.GetParentWindow() == null)
                throw new InvalidOperationException();

            var wizard = new NewHierarchyWizard();
            wizard.StructureType = Struktur.StructureType;
            wizard.Document = Document;
            InitWithStructure(wizard.CreationInfo);
            wizard.Mode = NewHierarchyWizard.NewHierarchyModes.AskReference;
            InitWizardDialog(wizard, GetXamlImageContent(), true);

            if (wizard.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
            {
                wizard.DeleteTemporaryDataSources();
                wizard.Dispose();
                return;
            }
            if (wizard.CreationInfo.StructureCreationInfos.Count != 1)
                throw new Exception("114123052012");

            var pea = new ProgressEventArgs(this, string.Empty);
            pea.Text = SolidCaption;
            ConnectProgess(this);
            ProgressChanged.Fire(this, pea);
            BeginUndoAction(SolidCaption);
            try
            {
                await ReplaceZuordnungstabelleAsync(executeArgs.GetParentWindow(), wizard.CreationInfo.StructureCreationInfos[0], wizard.CreationInfo, pea);
            }
            finally
            {
                pea.Finished = true;
                ProgressChanged.Fire(this, pea);
                DisconnectProgess(this);
                EndUndoAction(false);
                wizard.DeleteTemporaryDataSources();
                wizard.Dispose();
            }
        }

        /// <summary>
        /// Ersetzt die Zuordnung der Ebene durch die in <paramref name="ci"/> beschriebene (Modus NewTable), oder trägt sie
        /// in die bisherige ein: MergeLeaveOld nur bei Bausteinen ohne Zuordnung, MergeReplaceOld bei allen Bausteinen
        /// der Tabelle, MergeUseBoth zusätzlich zur bisherigen.
        /// </summary>
        internal Task ReplaceZuordnungstabelleAsync(IWin32Window parentWindow, StructureCreationInfo ci, StructureCommonCreationInfo cci, ProgressEventArgs pea)
        {
            if (ci.UpdateMode != UpdateModes.NewTable)
            {
                var ds = ci.ReferenceDataSource;
                var loaded = Enumerable.Range(0, ds.Count)
                    .Where(i => !ds[ci.ReferenceFromColumn, i].IsNullOrDBNullOrEmptyString() && !ds[ci.ReferenceToColumn, i].IsNullOrDBNullOrEmptyString())
                    .ToLookup(i => ds[ci.ReferenceFromColumn, i], i => ds[ci.ReferenceToColumn, i], LTGeneralKeyComparer.Instance);
                AssignmentHelper.AssignByFunction(Struktur,
                    k => loaded.Contains(k) && (ci.UpdateMode != UpdateModes.MergeLeaveOld || Struktur.Reference.BelongsTo(k).Cast<object>().All(o => o.IsNullOrDBNullOrEmptyString())),
                    k => loaded[k], null, ci.UpdateMode == UpdateModes.MergeUseBoth, Document);
                return Task.CompletedTask;
            }
            var factory = new EMAggregationStructureFactory();
            factory.Document = Document;
            factory.SuspendUndoForNewTables = true;
            CreateFromStructureCreationInfoFactory.InitEMAggregationStructureFactoryFromStructureCreationInfo(factory, ci);
            ReplaceReference(factory);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Baut die Zuordnung mit ihren bisherigen Einstellungen neu auf (z. B. nachdem die Basisebene gewechselt hat):
        /// eine Zuordnungstabelle wird wieder verwendet, sonst entsteht die integrierte Zuordnung neu.
        /// </summary>
        public void RecreateReferenceWithCurrentSettings(IWin32Window parentWindow)
        {
            var dsi = Struktur.Reference as DataSourceReference;
            if (dsi == null || dsi.DataSource == null)
            {
                RecreateIntegratedReference(parentWindow);
                return;
            }
            var factory = new EMAggregationStructureFactory();
            factory.Document = Document;
            factory.SuspendUndoForNewTables = true;
            factory.HierarchieStellenEinzeln = Struktur.InformationalHierarchicalKeyLen;
            factory.ExternalReferenceDefinition = new ExternalReferenceDef
            {
                ExternalDataSource = dsi.DataSource,
                ExternalRefFromColumn = dsi.FromColumnName,
                ExternalRefToColumn = dsi.ToColumnName,
                ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.DirectUse,
            };
            ReplaceReference(factory);
        }

        /// <summary>
        /// Baut die integrierte (aus den hierarchischen Schlüsseln abgeleitete) Zuordnung der Ebene neu auf.
        /// </summary>
        public void RecreateIntegratedReference(IWin32Window parentWindow)
        {
            if (Struktur == null)
                return;
            var factory = new EMAggregationStructureFactory();
            factory.Document = Document;
            factory.SuspendUndoForNewTables = true;
            factory.HierarchieStellenEinzeln = Struktur.InformationalHierarchicalKeyLen;
            factory.UseIntegratedReference = true;
            ReplaceReference(factory);
        }

        private void ReplaceReference(EMAggregationStructureFactory factory)
        {
            var oldReference = Struktur.Reference;
            var bm = new AggregationStructureFactoryBindingManager();
            bm.Document = Document;
            bm.RemoveBindings(Struktur);

            var wrapper = new ComplexActionWrapper(Document, Command_Resources.Ersetzen);
            wrapper.DisableHierarchicalKeySynchronization = false;
            wrapper.UseBeginEndInit = false;
            wrapper.RunIntegrityChecksAfterwards = true;
            wrapper.BeforeMultiAssign();
            try
            {
                // Die Ebene meldet den Wechsel erst mit der neuen Zuordnung: ohne Zuordnung dazwischen liest eine
                // Basisdatentabelle der Ebene keine Zeilen.
                Struktur.BeginInit();
                try
                {
                    Struktur.Reference = null;
                    factory.InitReference(Struktur);
                }
                finally
                {
                    Struktur.EndInit();
                }
                AddPropertyChangeUndo(Struktur, "Reference", oldReference, Struktur.Reference);
                OnAfterSetNewReferenceRaw();
            }
            finally
            {
                wrapper.AfterMultiAssign();
                bm.InsertBindings(Struktur);
            }
            // The new assignment table records its changes from here on (the factory held them back while it was built).
            factory.StartDataTableUndos();

            var ri = new InformationalReferenceInitializationData(Document, factory.ExternalReferenceDefinition, Struktur.StructureType);
            Document.UndoManager.AddUndoDirect(new BriveVik.Undo.PropertyChangeUndo(Struktur, "InformationalReferenceInitializationData",
                Struktur.InformationalReferenceInitializationData, ri));
            Struktur.InformationalReferenceInitializationData = ri;
        }
    }
}
