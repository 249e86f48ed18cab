/*
 * Upgrade step that walks each SymbolAnalysisLayer in the document's node tree and repairs every
 * one the support class reports as faulty, recording an informational status entry on the reader
 * for each repair.
 */
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    class UpgradeFix3 : UpgradeFixItem
    {
        public UpgradeFix3()
            : base(new System.Version(9, 2, 1), new System.Version(9, 3, 3))
        {
        }

        /// <summary>
        /// korrigiert fehlerhafte Symbol-Analyse-Layer und meldet jede Korrektur als Statusinformation.
        /// </summary>
        protected override void Run(IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
        {
            // The reader must be an EvtaRix; any other reader makes this cast throw
            // InvalidCastException.
            EvtaRix xmlReader = (EvtaRix)reader;
            var items = doc.NodeManager.FindByType<SymbolAnalysisLayer>(false);
            foreach (SymbolAnalysisLayer sal in items)
            {
                FixAnalysisLayer(sal, xmlReader);
            }
        }

        private bool AnalysisHasError(SymbolAnalysisLayer sal)
        {
            return SymbolAnalysisLayer.EmUpgradeFix3Support.CheckBuggy(sal);
        }

        private void FixAnalysisLayer(SymbolAnalysisLayer sal, EvtaRix r)
        {
            if (!AnalysisHasError(sal))
            {
                return;
            }
            SymbolAnalysisLayer.EmUpgradeFix3Support.FixBug(sal);

            // The caption is the localized label text, a space and the analysis caption; layers
            // without an error add no entry because the method has already returned.
            string sCaption = string.Format("{0} {1}", UpgradeFixItems_Resources.Analyse, sal.Analyse.Caption);
            string sMessage = UpgradeFixItems_Resources.MsgUpgradeFix3;
            r.AddXmlStatusInfo(BriveVik.Common.Xml.XmlStatusInfoType.Info, sCaption, sMessage);
        }
    }
}
