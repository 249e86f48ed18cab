/*
 * Walks every map-based analysis in a loaded document and copies its aggregated table's modes into
 * the analysis after the table has corrected them. Analyses without an aggregated table, or whose
 * mode list length differs from the table's, are skipped, and nothing changes unless the table
 * reports a correction.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM100
{
    internal class UpgradeFix5 : UpgradeFixItem
    {
        public UpgradeFix5()
            :
            base(new Version(9, 0, 0), new Version(10, 0, 3))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            foreach (MapBasedAnalysis a in doc.AnalysisManager.FindByType<MapBasedAnalysis>())
            {
                FixAggregationSettings(a);
            }
        }

        private void FixAggregationSettings(MapBasedAnalysis a)
        {
            var ag = a.AggregatedTable;
            if (ag == null)
            {
                return;
            }

            // Equal counts keep index i valid in both lists in the copy loop below.
            if (ag.AggregationModes.Count != a.AgrregationModes.Count)
            {
                return;
            }

            if (ag.FixAgrregationModes())
            {
                // Taken after the correction, so it holds the updated modes that the analysis
                // adopts.
                var oldModes = ag.AggregationModes.ToArray();
                for (int i = 0; i < ag.AggregationModes.Count; i++)
                {
                    if (a.AgrregationModes[i] != oldModes[i])
                    {
                        a.AgrregationModes[i] = oldModes[i];
                    }
                }
                string ds = $"In der Analyse {a.Caption} wurden Aggregationsmodi angepasst.";
                Trace.TraceInformation(ds);

            }
        }
    }
}
