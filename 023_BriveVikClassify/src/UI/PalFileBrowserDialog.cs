/*
 * Thumbnail browser dialog whose only specialization is creating a PagePalFileBrowser page, so it
 * lists and previews palette files.
 */
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;

namespace BriveVik.Classify.UI
{
    public class PalFileBrowserDialog : ThumbnailBrowser
    {
        public PalFileBrowserDialog()
        {
        }

        protected override PageThumbnailBrowser CreatePageThumbnailBrowser()
        {
            return new PagePalFileBrowser();
        }
    }
}
