using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM100
{
    /// <summary>
    /// Fixing configuration when updating from version 10.0.0+20120211
    /// </summary>
    internal class UpgradeFix4 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix4"/> class.
        /// </summary>
        public UpgradeFix4()
            : base(new Version(10, 0, 0), new Version(10, 0, 0))
        {
        }

        /// <summary>
        /// Run the fix.
        /// </summary>
        /// <param name="wnd">The window for displaying a MessageBox.</param>
        /// <param name="doc">The corresponding EM document.</param>
        /// <param name="reader">The floating-point error reader.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Only adds a warning to the reader status; the document itself is not changed.
            LTXmlReaderHelper reader2 = new LTXmlReaderHelper(reader);
            reader2.AddStatusInfo(XmlStatusInfoType.Warning, UpgradeFixItems_Resources.WarningBetaTitle, UpgradeFixItems_Resources.WarningBetaDescription);
        }
    }
}
