/*
 * Upgrades documents up to version 12.0.1 by asking every HeaderedGrid node to correct its own
 * header content alignment. The fix itself lives entirely in
 * HeaderedGrid.FixHeaderContentAlignment; this item only finds the grids through the node manager
 * and calls it once per grid.
 */
using System.Windows.Forms;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM120
{
    internal class UpgradeFix19 : UpgradeFixItem
    {
        public UpgradeFix19()
            : base(new System.Version(0, 0), new System.Version(12, 0, 1))
        {}

        protected override void Run(IWin32Window wnd, Doc.EMDocument doc, XmlReader reader)
        {
            ApplyHeaderedGridFix(doc);
        }

        private static void ApplyHeaderedGridFix(Doc.EMDocument doc)
        {
            foreach (HeaderedGrid hg in doc.NodeManager.FindByType<HeaderedGrid>(false))
            {
                // Any number of grids is handled, including none; each grid applies the correction
                // to itself, and nothing here checks whether it was needed.
                hg.FixHeaderContentAlignment();
            }
        }
    }
}
