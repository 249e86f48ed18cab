/*
 * Replaces the format setting of one-dimensional charts in every diagram analysis of a loaded
 * document with an EMZahlFormatSetting. Charts that already use that type, or that are not
 * BaseOneDimChart instances, keep their setting.
 */
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM100
{
    internal class UpgradeFix6 : UpgradeFixItem
    {
        public UpgradeFix6()
            : base(new System.Version(10, 0, 0), new System.Version(10, 0, 4))

        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            foreach (IDiagramAnalysis a in doc.AnalysisManager.FindByType<IDiagramAnalysis>())
            {
                FixFormatSettings(a);
            }
        }

        private void FixFormatSettings(IDiagramAnalysis a)
        {
            if (a == null)
            {
                return;
            }

            if (!(a.Chart is BriveVik.Charts.BaseOneDimChart ch))
            {
                return;
            }

            // Settings that are already converted are left as they are, so running the fix again
            // changes nothing.
            if (ch.FormatSetting is EMZahlFormatSetting)
            {
                return;
            }

            // At this point the setting is expected to be an EMNummerFormatSetting, which is what
            // gets replaced.
            TraceHelper.Assert(ch.FormatSetting is EMNummerFormatSetting);
            ch.FormatSetting = new EMZahlFormatSetting(0, false );
        }
    }
}
