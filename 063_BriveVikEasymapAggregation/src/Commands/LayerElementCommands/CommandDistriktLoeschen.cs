/*
 * Deletes districts of an aggregation structure through its DistrictPropertyStore. The command is
 * enabled only when the structure is writable, the store allows changes to the district keys, and
 * the element's own district carries no delete lock. On execution every affected key is removed
 * inside one complex action, and progress is reported for each key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.LayerElementCommands {
    /// <summary>
    /// Löscht Distrikte aus dem Datenbestand der Struktur. Gegen Löschen gesperrte Distrikte bleiben (die Struktur
    /// lehnt das Löschen ab); die zugeordneten Bausteine sind danach keinem Distrikt mehr zugeordnet.
    /// </summary>
    [CommandOrdinal(20), System.ComponentModel.Category("05_Loeschen")]
    public class CommandDistriktLoeschen : LayerElementCommand {
        public static string DefaultName => "MapObjectWrapper.CommandDistriktLoeschen";

        public CommandDistriktLoeschen(ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, DefaultName, Command_Resources.CommandDistriktLoeschenDesc) {
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.Delete;
        }

        protected override bool CalcEnabled {
            get {
                if (!base.CalcEnabled) {
                    return false;
                }
                var ast = StructureOfMapObjectWrapper;
                if (ast == null || ast.ReadOnly || ast.DistrictPropertyStore == null || MapObjectWrapper == null) {
                    return false;
                }
                if (!ast.DistrictPropertyStore.CanModify(DistrictMetadataCategories.Key)) {
                    return false;
                }
                // A district without stored data, or without a lock state, counts as deletable.
                var dd = ast.DistrictPropertyStore.GetDistrictData(MapObjectWrapper.Key);
                return dd == null || dd.LockState == null || !dd.LockState.PreventDelete;
            }
        }

        protected override void OnDoCommand(IExecutionContext executionContext, AggregationStructure ast, IEnumerable<object> keysAffected) {
            if (ast == null || ast.DistrictPropertyStore == null || keysAffected == null) {
                return;
            }
            // Materialised once so the count is known for the progress percentage and the keys are
            // enumerated only once.
            var keys = keysAffected.ToList();
            if (keys.Count == 0) {
                return;
            }
            // Only the outermost command (nesting level 0) opens the complex action as a main
            // action.
            bool mainAction = NestedComplexActions.GetCurrent(this.Document) == 0;
            int idx = 0, count = keys.Count;
            using (new ComplexActionAutoWrapper(this.Document, this.SolidCaption, mainAction))
            using (new NestedComplexActionsAutoWrapper(this.Document)) {
                foreach (object key in keys) {
                    // A refused removal does not stop the loop; the store's reason is only traced.
                    if (!ast.DistrictPropertyStore.RemoveDistrict(key)) {
                        TraceHelper.TraceVerbose(string.Format("Distrikt {0} wurde nicht gelöscht: {1}", key, ast.DistrictPropertyStore.GetLastErrorReason));
                    }
                    // The cast to float before multiplying avoids integer division. The value is
                    // taken before the increment, so with 4 keys it reports 0, 25, 50 and 75.
                    GetProgressArgs().Percent = (float)idx++ * 100 / count;
                    FireProgress();
                }
            }
            // Runs after both wrappers are disposed, so progress ends only once the complex action
            // has closed.
            this.EndProgress();
        }
    }
}
