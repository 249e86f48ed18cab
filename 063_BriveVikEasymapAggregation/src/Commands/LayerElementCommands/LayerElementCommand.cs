using System;
using System.Collections.Generic;

using BriveVik.Common;
using BriveVik.Easymap.App.Doc;

using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Services;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Common.Interfaces;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.GeneralCommands;

namespace BriveVik.Easymap.Aggregation.Commands.LayerElementCommands {
    /// <summary>
    /// LayerElementCommand ist die Basisklasse für alle Commands, die über einen Rechtsklickt in der Mapview
    /// aufgerufen werden.
    /// Die Textauswertung (seit dem 14.02.2007) ist abhängig von dem übergebenen SMOW kontext. Wird kein SMOW
    /// übergeben, dann ist die Auswertung einfach, wird ein SMOW übergeben, dann wird versucht, einige Variablen
    /// im Menütext durch Werte aus dem Context zu ersetzen, z.B. [S_PLURAL] oder [S_SINGULAR].
    /// </summary>
    public abstract class LayerElementCommand : XamlCommand {
        private ILayerElement m_mow;
        private EMDocument m_doc;
        protected string m_cmdDescriptionOrg;
        private BriveVik.Common.Interfaces.ProgressEventArgs m_pea;
        private int m_lastProgress;

        protected abstract void OnDoCommand(IExecutionContext execution, AggregationStructure ast, IEnumerable<object> keysAffected);

        /// <summary>
        /// Konstruiert anhand eines gegebenen MOW ein LayerElementCommand. Anhand der Struktur des MOW wird Text
        /// und Caption des Commandobjektes erzeugt.
        /// </summary>
        /// <param name="mow"></param>
        /// <param name="doc"></param>
        /// <param name="cmdName">Name des Command</param>
        /// <param name="cmdDescription">Menüeintrag, dynamisch erzeugt in Ableitungen</param>
        public LayerElementCommand(ILayerElement mow, EMDocument doc, string cmdName, string cmdDescription)
            : base(cmdDescription) {
            this.Name = cmdName;
            SupportsMultiselect = true;
            m_mow = mow;
            m_doc = doc;
            m_cmdDescriptionOrg = cmdDescription;
        }

        public EMDocument Document { get {
                return m_doc;
            } }

        protected ILayerElement MapObjectWrapper {
            get {
                return m_mow;
            }
        }

        protected virtual bool CalcEnabled {
            get {
                return true;
            }
        }

        protected virtual bool CalcVisible {
            get {
                var state = AggregationPluginState.GetAggregationPluginState(Document);
                // Commands show only while the document's planning mode is on; a document without
                // plugin state hides them.
                return state != null && state.DocumentWideProperties.UsePlanungsmodus;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs) {
            base.OnUpdate(updateArgs);
            // Wir reden über denselben MOW. Während der Instanziierung kann der MOW null sein, es wird dann immer
            // wieder aufgerufen, wenn kein Layer zur Verfügung steht.
            if (MapObjectWrapper != null && MapObjectWrapper.Layer != null) {
                // Placeholders are replaced from the original description each time, so an updated
                // Text can be substituted again for a different layer.
                string text = m_cmdDescriptionOrg.Replace("[S_PLURAL]", ((IGeographicStructure)MapObjectWrapper.Layer).GetEntityName(EntityNameArgs.Plural));
                text = text.Replace("[S_SINGULAR]", ((IGeographicStructure)MapObjectWrapper.Layer).GetEntityName(EntityNameArgs.Singular));
                this.Text = text;
            }
            // Enabled and Visible are recalculated on every update, even while there is no element
            // or layer.
            Enabled = CalcEnabled;
            Visible = CalcVisible;
        }

        /// <summary>
        /// Liefert eine Kurzform der Commandbeschreibung, d.h. ohne Menüstruktur.
        /// </summary>
        internal protected string SolidCaption {
            get {
                string caption = this.Text;
                // Only the part after the last backslash is kept, since the backslash separates
                // menu levels in the text.
                int n = caption.LastIndexOf('\\');
                if (n >= 0) {
                    caption = caption.Substring(n + 1);
                }
                caption = caption.Replace("...", "");

                return caption;
            }
        }

        internal void Execute(IExecutionContext execution, AggregationStructure ast, IEnumerable<object> keys) {
            OnDoCommand(execution, ast, keys);
        }

        protected override void OnExecute(BriveVik.Common.CommandSupport.CommandExecuteArgs executeArgs) {
            // Rejects a missing document, a missing element or an element that has been deleted
            // before anything is changed.
            if (this.Document == null || this.MapObjectWrapper == null || this.MapObjectWrapper.Deleted) {
                throw new InvalidOperationException();
            }

            IEnumerable<object> keysAffected = new[] { this.MapObjectWrapper.Key };
            var mcec = executeArgs.ExecutionContext as MultiCommandExecutionContext;
            if (mcec != null) {
                // In a multi-selection each command instance adds its key to the shared Tag list,
                // and only the last consumer runs OnDoCommand over all keys.
                if (mcec.Tag == null) { mcec.Tag = new List<object>(); }
                ((List<object>)mcec.Tag).Add(this.MapObjectWrapper.Key);
                // Earlier consumers return here without changing anything or reporting progress.
                if (!mcec.IsLastConsumer) { return; }
                keysAffected = (List<object>)mcec.Tag;
            }

            OnDoCommand(executeArgs.ExecutionContext, this.StructureOfMapObjectWrapper, keysAffected);
        }

        protected AggregationStructure StructureOfMapObjectWrapper {
            get {
                var aruw = MapObjectWrapper as AggregationStructureElement;
                if (aruw != null) { return aruw.Struktur; }
                return null;
            }
        }

        protected string PluralEntityName {
            get {
                if (this.MapObjectWrapper?.Layer == null) {
                    return Command_Resources.Gebiete;
                }
                return ((IGeographicStructure)this.MapObjectWrapper.Layer).GetEntityName(EntityNameArgs.Plural);
            }
        }

        protected BriveVik.Common.Interfaces.ProgressEventArgs GetProgressArgs() {
            if (m_pea != null) {
                return m_pea;
            }
            // The progress arguments are created once per command, with the caption taken at that
            // moment, and reused for later runs.
            m_pea = new BriveVik.Common.Interfaces.ProgressEventArgs(this, SolidCaption);
            m_pea.CancelSupported = false;
            return m_pea;
        }

        protected void FireProgress() {
            // Reports are throttled to one every 500 ms, but a finished state is always sent;
            // Math.Abs guards against TickCount wrapping around.
            if (Math.Abs(Environment.TickCount - m_lastProgress) < 500 && !GetProgressArgs().Finished) {
                return;
            }
            if (this.Document != null) {
                this.Document.SomeProgressChanged(this, GetProgressArgs());
            }
            m_lastProgress = Environment.TickCount;
        }

        protected void EndProgress() {
            GetProgressArgs().Finished = true;
            GetProgressArgs().Percent = 100;
            this.FireProgress();
        }

        protected void RollbackByLastUndo() {
            if (this.Document == null || this.Document.UndoManager == null) { return; }
            // After an undo the redo stack is cleared, so the rolled-back change cannot be redone.
            this.Document.UndoManager.Undo();
            // Redocontainer löschen
            this.Document.UndoManager.RedoContainers.Clear();
        }
    }
}
