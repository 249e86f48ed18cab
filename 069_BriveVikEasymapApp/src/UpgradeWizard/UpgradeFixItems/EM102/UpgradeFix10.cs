using C1.Win.C1FlexGrid;
using System;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM102
{
    /// <summary>
    /// Fixing configuration when updating from version 10.2.0
    /// </summary>
    internal class UpgradeFix10 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix10"/> class.
        /// </summary>
        public UpgradeFix10()
            : base(new Version(0, 0), new Version(10, 2, 7))
        {
        }


        /// <summary>
        /// Löst den kritischen Fix aus.
        /// </summary>
        /// <param name="wnd">Das Fenster für die Anzeige einer MessageBox.</param>
        /// <param name="doc">Das zugehörige EM-Dokument.</param>
        /// <param name="reader">Der Fließkommafehlerleser.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
        }

        private void InsertMissingBinding(Analysis a, EMDocument doc)
        {
        }
    }

}
