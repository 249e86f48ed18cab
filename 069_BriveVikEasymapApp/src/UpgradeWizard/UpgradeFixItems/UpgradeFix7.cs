/*
 * Upgrade step that passes each analysis in the document's analysis manager, together with the
 * document, to AnalysisState.AddRowState.
 */
using System.Windows.Forms;

using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    class UpgradeFix7 : UpgradeFixItem
    {
        public UpgradeFix7()
            : base(new System.Version(0,0), new System.Version(10, 0, 99))
        {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
        {
			foreach (Analysis item in doc.AnalysisManager.Items)
			{
                AnalysisState.AddRowState(doc, item);
			}

		}
	}
}
