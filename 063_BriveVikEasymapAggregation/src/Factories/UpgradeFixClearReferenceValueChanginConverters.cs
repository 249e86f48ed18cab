using System;
using System.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;

using Win32 = System.Windows.Forms.IWin32Window;

namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Upgrade fix for older planning documents: clears the value-changing type converters of reference columns.
    /// The repair it made is not known (neither code nor text of it exists in this source), so it
    /// applies to no document version and changes nothing; it is registered only to keep the list
    /// of the plugin's upgrade fixes complete.
    /// </summary>
    class UpgradeFixClearReferenceValueChanginConverters : UpgradeFixItem
    {
        public UpgradeFixClearReferenceValueChanginConverters()
            : base(new Version(0, 0), new Version(0, 0)) { }

        /// <summary>
        /// The fix is offered for no document.
        /// </summary>
        public override bool CheckUpgrade(Version docVersion)
        {
            return false;
        }

        /// <inheritdoc/>
        protected override void Run(Win32 wnd, EMDocument doc, XmlReader reader)
        {
        }
    }
}
