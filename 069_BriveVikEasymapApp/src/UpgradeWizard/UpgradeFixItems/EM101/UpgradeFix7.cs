using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.Doc;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM101
{
    /// <summary>
    /// Fixing configuration when updating from version 10.1.* or earlier.
    /// </summary>
    internal class UpgradeFix7 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix7"/> class.
        /// </summary>
        public UpgradeFix7()
            : base(new Version(0, 0), new Version(10, 0, 99))
        {
        }

        /// <summary>
        /// Perform the fix.
        /// </summary>
        /// <param name="wnd">The window for displaying a MessageBox.</param>
        /// <param name="doc">The corresponding EM document.</param>
        /// <param name="reader">The XmlTextReader.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Adds row state for every analysis in the manager, with no filter by type.
            foreach (BriveVik.Maps.Analysis.Analysis analysis in doc.AnalysisManager.Items)
            {
                AnalysisState.AddRowState(doc, analysis);
            }
        }
    }
}
