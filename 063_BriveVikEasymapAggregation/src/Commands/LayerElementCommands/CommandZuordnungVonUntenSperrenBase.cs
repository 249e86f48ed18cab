/*
 * Locks or releases the references between an aggregate and the segments it contains from the
 * layer below. Execution runs Sperren for each affected key inside one complex action and reports
 * progress per key. Sperren reads the contained segments from the dual reference and writes each
 * lock with the segment first and the aggregate second, the reverse of the upward command. When a
 * derivation asks for recursion, Sperren descends into base layers that are themselves aggregation
 * structures. The two subclasses shown both return false from GetRecursive and differ only in lock
 * state and icon.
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
    [CommandOrdinal(2), Category("01_Bestandsschutz")]
    public abstract class CommandZuordnungVonUntenSperrenBase : LayerElementCommand {
        /// <summary>
        /// Muß von der Ableitung überschrieben werden, und muß liefern, ob beim Aufruf des Commands
        /// das SpecificReferenceLock als gelockt zu markieren ist, oder als nicht gelockt.
        /// </summary>
        /// <returns></returns>
        protected abstract ReferenceLockStates GetFlag();

        /// <summary>
        /// Muß von der Ableitung überschrieben werden, und muß angeben, ob der Command rekursiv
        /// nach unten sperren soll.
        /// </summary>
        /// <returns></returns>
        protected abstract bool GetRecursive();

        /// <summary>
        /// Standardkonstruktor. Der Text des Commands wird dann im Construktor gesetzt, da die MOW ja
        /// zum Konstruktionszeitpunkt vorhanden ist.
        /// </summary>
        /// <param name="mow"></param>
        /// <param name="doc"></param>
        public CommandZuordnungVonUntenSperrenBase(Maps.Providers.ILayerElement mow, 
                                                    string defaultName,
                                                    string defaultCaption, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, defaultName, defaultCaption) {
            // A null element is accepted; only a non-null element outside any aggregation
            // structure is rejected.
            if (mow != null && StructureOfMapObjectWrapper == null) { throw new ArgumentException("Der MapObjectWrapper ist kein Aggregat."); }
            // GetText calls the abstract GetFlag and GetRecursive here, before subclass
            // constructors run.
            Text = GetText();
            m_cmdDescriptionOrg = Text;
        }
        
        /// <summary>
        /// Null when the element has no structure or the structure has no base layer; GetText then
        /// falls back to a fixed resource phrase.
        /// </summary>
        protected string BasePluralEntityName {
            get {
                var basaAst = StructureOfMapObjectWrapper;
                if (basaAst == null || basaAst.BaseLayer == null) { return null; }
                return basaAst.BaseLayer.GetEntityName(EntityNameArgs.Plural);
            }
        }

        /// <summary>
        /// Erzeugt den Menütext
        /// </summary>
        /// <returns>Menütext</returns>
        protected string GetText() {
            // Without a structure the current Text is returned unchanged; during construction that
            // is the caption passed to the base.
            if (StructureOfMapObjectWrapper == null) { return Text; }

            string action = GetFlag().Locked ? Command_Resources.Sperren : Command_Resources.Freigeben;
            // Adds a parenthesised recursion marker only for recursive derivations.
            string recursive = GetRecursive() ? $" ({Command_Resources.Rekursiv})" : "";
            string me = DistrictNaming.Instance.GetDativPlural(PluralEntityName);

            string her = Command_Resources.DativEnthaltenenGebieten;
            if (BasePluralEntityName != null) {
                her = DistrictNaming.Instance.GetDativPlural(BasePluralEntityName);
            }
            // Arguments are {0} contained areas, {1} own areas, {2} the verb and {3} the recursion
            // suffix.
            return string.Format(Command_Resources.CommandZuordnungVonUntenSperrenBaseDesc, her, me, action, recursive);
        }

        /// <summary>
        /// Locks every segment contained in the aggregate with the given key, recursing one layer
        /// lower per call when recursion is enabled.
        /// </summary>
        protected void Sperren(AggregationStructure ast, object key) {
            var rw = ast.Reference as IWritableReference;
            {
                if (rw == null) { return; }
            }
            // Recursion stops when it is disabled or the base layer is not an
            // AggregationStructure.
            var next = GetRecursive() ? ast.BaseLayer as AggregationStructure : null;

            // Same outermost-level check as in OnDoCommand; when called from there it runs inside
            // the wrappers already open.
            bool mainAction = NestedComplexActions.GetCurrent(this.Document) == 0;
            using (new ComplexActionAutoWrapper(this.Document, this.GetText(), mainAction))
            using (new NestedComplexActionsAutoWrapper(this.Document)) {
                foreach (object i in ast.DualReference.ContainedSegments(key)) {
                    // Segment first and aggregate second; swapping the arguments would address a
                    // different pair than the upward lock.
                    rw.SetSpecificReferenceLock(i, key, this.GetFlag());
                    if (next != null) {
                        // The segment becomes the key one level down, so if A contains B1 and B2
                        // and B1 contains C1, the locks are (B1,A), (C1,B1) and (B2,A).
                        this.Sperren(next, i);
                    }
                }
            }
        }

        protected override void OnDoCommand(IExecutionContext executionContext, AggregationStructure ast,
            IEnumerable<object> keysAffected) {
            bool mainAction = NestedComplexActions.GetCurrent(this.Document) == 0;
            // Max(1, …) guards the percentage division against an empty key list.
            int idx = 0,
                count = Math.Max(1, keysAffected.Count());
            using (new ComplexActionAutoWrapper(this.Document, this.GetText(), mainAction))
            using (new NestedComplexActionsAutoWrapper(this.Document)) {

                foreach (object key in keysAffected) {
                    this.Sperren(ast, key);

                    // Percent is taken before the increment, so n keys report 0 through
                    // (n-1)/n·100; EndProgress sets 100.
                    GetProgressArgs().Percent = (float)idx++ * 100 / count;
                    FireProgress();
                }
            }
            this.EndProgress();
        }
    }

    [ZeigeZuordnungCaptionInMainMenuAuswahl()]
    public class CommandZuordnungVonUntenSperren : CommandZuordnungVonUntenSperrenBase
    {
        public static string DefaultName
        {
            get {
                return "MapObjectWrapper.CommandZuordnungVonUntenSperren";
            }
        }

        public CommandZuordnungVonUntenSperren(Maps.Providers.ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, DefaultName, string.Empty, doc) {
        }

        protected override string GetXamlImageContent()
        {
            return Common.Resources.Lock;
        }

        protected override ReferenceLockStates GetFlag() {
            return ReferenceLockStates.NewLocked();
        }

        /// <summary>
        /// With false, Sperren never descends below the first contained layer.
        /// </summary>
        protected override bool GetRecursive() {
            return false;
        }
    }

    [ZeigeZuordnungCaptionInMainMenuAuswahl()]
    public class CommandZuordnungVonUntenFreigeben : CommandZuordnungVonUntenSperrenBase
    {
        public static string DefaultName
        {
            get {
                return "MapObjectWrapper.CommandZuordnungVonUntenFreigeben";
            }
        }

        public CommandZuordnungVonUntenFreigeben(Maps.Providers.ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, DefaultName, string.Empty, doc) {
        }

        protected override string GetXamlImageContent()
        {
            return Common.Resources.Unlock;
        }

        protected override ReferenceLockStates GetFlag() {
            return ReferenceLockStates.NewUnlocked();
        }

        protected override bool GetRecursive() {
            return false;
        }
    }
}
