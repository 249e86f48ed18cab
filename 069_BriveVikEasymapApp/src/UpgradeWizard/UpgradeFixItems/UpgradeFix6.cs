/*
 * Upgrade step that gives each diagram analysis with a one-dimensional chart an
 * EMZahlFormatSetting as its format setting, unless it already has one of that type.
 */
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    class UpgradeFix6 : UpgradeFixItem
    {
        public UpgradeFix6()
            : base(new System.Version(10, 0, 0), new System.Version(10, 0, 4))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
        {
            foreach (var item in doc.AnalysisManager.FindByType<IDiagramAnalysis>(false))
            {
                FixFormatSettings(item);
            }
        }

        private void FixFormatSettings(IDiagramAnalysis a)
        {
            if (a is null) { return; }
            Charts.BaseOneDimChart chart = a.Chart as Charts.BaseOneDimChart;
            if (chart is null) { return; }
            // Charts already carrying this setting type keep it, so running the step twice changes
            // nothing further.
            if (chart.FormatSetting is DataManager.FormatSettings.EMZahlFormatSetting) { return; }

            chart.FormatSetting = new DataManager.FormatSettings.EMZahlFormatSetting(0, false);
        }

    }
}
