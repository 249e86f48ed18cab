using System.Linq;
using System;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Xml;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.Upgrade
{
    /// <summary>
    /// Upgrade step that, for documents within the version range given to the base constructor,
    /// refreshes the DMX file of every point structure by running the root-point boundary command
    /// against it.
    /// </summary>
    public class UpgradeApplyPointStructureDmxFiles : UpgradeFixItem
    {
        public UpgradeApplyPointStructureDmxFiles()
            : base(new Version(0, 0), new Version(12, 1, 0))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            foreach (var ps in doc.AggregationStructureManager.Items.OfType<PointStructureBase>())
            {
                Upgrade(ps, doc);
            }
        }

        private void Upgrade(PointStructureBase ps, EMDocument doc)
        {
            // The temporary layer only satisfies the command's constructor; `RootLayer` and
            // `Document` are set before `TryUpdateDmxFile` so that the call works on the real
            // point structure and document.
            var fakeGl = new GeographicLayer();
            var startCmd = new CommandBegrenzungDerRootPunkteFestlegen(fakeGl);
            startCmd.RootLayer = ps;
            startCmd.Document = doc;
            startCmd.TryUpdateDmxFile();
        }

    }
}
