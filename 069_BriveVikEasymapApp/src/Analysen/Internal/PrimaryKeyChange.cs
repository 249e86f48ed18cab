/*
 * Propagates a primary key change to record-based analyses inside one undo container. An analysis
 * qualifies when its data source is the same object or, for component sources, has the same name.
 * Each qualifying analysis is told of the change and then has its bindings and row-state
 * registration rebuilt.
 */
using System;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Analysen.Internal
{
    class PrimaryKeyChange
    {
        public static void HandlePrimaryKeyChange(EMDocument doc, object dataSource)
        {
            if ((doc == null) || (dataSource == null))
                throw new ArgumentNullException();
            doc.UndoManager.BeginContainer("$HandlePrimaryKeyChange", null);
            foreach (RecordbasedAnalysis rba in LTComponentHelper.FindByType<RecordbasedAnalysis>(doc.AnalysisManager, false))
            {
                if ((rba != null) && (rba.DataSource == dataSource || (_ToName(dataSource) != null && _ToName(rba.DataSource) == _ToName(dataSource))))
                {
                    HandlePrimaryKeyChange(rba);
                    UpdateKopplung(doc, rba);
                }
            }
            doc.UndoManager.EndContainer();
        }
        private static string _ToName(object o)
        {
            ILTComponent c = o as ILTComponent;
            return (c != null) ? c.Name : null;
        }

        private static void HandlePrimaryKeyChange(RecordbasedAnalysis rba)
        {
            rba.InformPrimaryKeyChanged();
        }

        private static void UpdateKopplung(EMDocument doc, RecordbasedAnalysis rba)
        {
            // The state is saved right before merging, so the merge compares against the bindings
            // as they stand now. The row-state entry is removed first and re-added by
            // MergeBindings.
            AnalysisState state = new AnalysisState(rba);
            state.Save(doc);
            Analysen.Internal.AnalysisState.RemoveRowState(doc, rba);
            state.MergeBindings(doc, true); //damit werden die RowStates hinzugefügt.  Dürfte eigentlich nicht nötig sein.
        }
    }
}
