/*
 * Sets or clears specific reference locks between the affected keys and every entry they belong to
 * in one destination aggregation structure. The abstract base builds the menu text from the lock
 * direction and the entity names. On execution it walks each key, calls SetSpecificReferenceLock
 * for each pair returned by BelongsTo, and wraps all changes in one complex action while reporting
 * progress per key. The two subclasses fix the direction and icon: one returns a locked state, the
 * other an unlocked state. GetFlag is reached from the base constructor through GetText, so
 * overrides must not rely on subclass fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;

namespace BriveVik.Easymap.Aggregation.Commands.LayerElementCommands {
    /// <summary>
    /// Basisklasse für die beiden Gegenstücke Sperren und Freigeben von Zuordnungen gegenüber niedrigeren Aggregatlagen.
    /// </summary>
    [CommandOrdinal(1), System.ComponentModel.Category("01_Bestandsschutz")]
    public abstract class CommandZuordnungNachObenSperrenBase : LayerElementCommand {
        /// <summary>
        /// Structure whose writable reference receives the locks; it is set in the constructor
        /// before GetText reads it.
        /// </summary>
        private AggregationStructure m_destAssign;

        /// <summary>
        /// Muß von der Ableitung überschrieben werden, und muß liefern, ob beim Aufruf des Commands
        /// das SpecificReferenceLock als gelockt zu markieren ist, oder als nicht gelockt.
        /// </summary>
        /// <returns></returns>
        protected abstract ReferenceLockStates GetFlag();

        /// <summary>
        /// Standardkonstruktor. Der Text des Commands wird dann im Construktor gesetzt, da die MOW ja
        /// zum Konstruktionszeitpunkt vorhanden ist.
        /// </summary>
        /// <param name="mow"></param>
        /// <param name="destAssign">
        /// Die Aggregation, die gesperrt/freigegeben werden soll. Standardmäßig die Próduktionsbasis
        /// </param>
        /// <param name="doc"></param>
        public CommandZuordnungNachObenSperrenBase(Maps.Providers.ILayerElement mow, AggregationStructure destAssign,
                                                    string defaultName,
                                                    string defaultCaption, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, defaultName, defaultCaption) {
            // Must come before GetText, which reads this field to name the destination entities.
            m_destAssign = destAssign;
            Text = GetText();
            // Stores the composed text as the template the base OnUpdate reads when it replaces
            // [S_PLURAL] and [S_SINGULAR], so later updates start from this text.
            m_cmdDescriptionOrg = Text;
        }

        /// <summary>
        /// Erzeugt den Menütext
        /// </summary>
        /// <returns>Menütext</returns>
        protected string GetText() {
            string cmd = this.GetFlag().Locked ? Command_Resources.Sperren : Command_Resources.Freigeben;

            string areas = DistrictNaming.Instance.GetDativPlural(PluralEntityName);
            string dest = m_destAssign == null ? string.Empty : DistrictNaming.Instance.GetDativPlural(m_destAssign.GetEntityName(EntityNameArgs.Plural));
            // Arguments are {0} own areas, {1} destination areas and {2} the verb; the resource
            // string decides their order in the text.
            return string.Format(Command_Resources.CommandZuordnungNachObenSperrenBaseDesc, areas, dest, cmd);
        }

        protected override void OnDoCommand(IExecutionContext executionContext, AggregationStructure ast,
            IEnumerable<object> keysAffected) {
            // Without a writable reference the command returns before opening any complex action
            // or ending progress.
            var rw = m_destAssign.Reference as IWritableReference;
            if (rw == null) { return; }

            // True only when no nested complex action is open; the wrapper is told whether this is
            // the outermost level.
            bool mainAction = NestedComplexActions.GetCurrent(this.Document) == 0;
            int idx = 0,
                count = Math.Max(1, keysAffected.Count());
            using (new ComplexActionAutoWrapper(this.Document, this.GetText(), mainAction))
            using (new NestedComplexActionsAutoWrapper(this.Document)) {

                foreach (object key in keysAffected)
                {
                    // Lock pairs are (key, destination entry), with the element's own key first.
                    foreach (object i in m_destAssign.Reference.BelongsTo(key)) {
                        rw.SetSpecificReferenceLock(key, i, this.GetFlag());
                    }
                    // Uses idx before incrementing, so four keys report 0, 25, 50 and 75;
                    // EndProgress later sets 100, and FireProgress drops reports within 500 ms
                    // unless finished.
                    GetProgressArgs().Percent = (float)idx++ * 100 / count;
                    FireProgress();
                }
            }
            // Runs after both wrappers are disposed.
            this.EndProgress();
        }
    }

    public class CommandZuordnungNachObenSperren : CommandZuordnungNachObenSperrenBase
    {

        /// <summary>
        /// Base name only; the registry appends "-" and the structure name per instance.
        /// </summary>
        public static string DefaultName
        {
            get {
                return "MapObjectWrapper.CommandZuordnungNachObenSperren";
            }
        }

        public CommandZuordnungNachObenSperren(Maps.Providers.ILayerElement mow, AggregationStructure destAssign, Easymap.App.Doc.EMDocument doc)
			: base(mow, destAssign, DefaultName, string.Empty, doc) {
		}

        protected override string GetXamlImageContent()
        {
            return Common.Resources.Lock;
        }

        protected override ReferenceLockStates GetFlag()
        {
            return ReferenceLockStates.NewLocked();
        }
    }

    public class CommandZuordnungNachObenFreigeben : CommandZuordnungNachObenSperrenBase
    {
        public static string DefaultName
        {
            get {
                return "MapObjectWrapper.CommandZuordnungNachObenFreigeben";
            }
        }

        public CommandZuordnungNachObenFreigeben(Maps.Providers.ILayerElement mow, AggregationStructure destAssign, Easymap.App.Doc.EMDocument doc)
            : base(mow, destAssign, DefaultName, string.Empty, doc) {
        }

        protected override string GetXamlImageContent()
        {
            return Common.Resources.Unlock;
        }

        protected override ReferenceLockStates GetFlag()
        {
            return ReferenceLockStates.NewUnlocked();
        }
    }
}
