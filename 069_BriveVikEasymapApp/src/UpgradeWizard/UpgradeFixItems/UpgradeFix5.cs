/*
 * Upgrade step that lets each map-based analysis's aggregated table correct its own aggregation
 * modes, then copies the corrected modes back into the analysis and traces a message when
 * something changed.
 */
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Aggregation;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    class UpgradeFix5 : UpgradeFixItem
    {
        public UpgradeFix5()
            : base(new System.Version(9, 0, 0), new System.Version(10, 0, 3))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
        {
            foreach (var item in doc.AnalysisManager.FindByType<MapBasedAnalysis>(false))
            {
                FixAggregationSettings(item);
            }

        }

        private void FixAggregationSettings(MapBasedAnalysis a)
        {
            AggregatedTable at = a.AggregatedTable;
            if (at == null) { return; }
            // Copying by index needs both lists to be equally long, so analyses without a table or
            // with differing counts are left alone.
            if (at.AggregationModes.Count != a.AgrregationModes.Count) { return; }
            bool bModified = at.FixAgrregationModes();
            if (bModified)
            {
                AggregationMode[] modes = at.AggregationModes.ToArray();
                for (int i = 0; i < at.AggregationModes.Count; i++)
                {
                    // Example: table modes [A, B] against analysis modes [A, C] overwrite only
                    // index 1 with B.
                    if (a.AgrregationModes[i] != modes[i])
                    {
                        a.AgrregationModes[i] = modes[i];
                    }
                }

                var s = string.Format("In der Analyse {0} wurden Aggregationsmodi angepasst.", a.Caption);
                System.Diagnostics.Trace.TraceInformation(s);
            }
        }
    }
}
