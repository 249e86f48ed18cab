/*
 * A thumbnail browser dialog whose page is a palette-file browser, which the base dialog obtains
 * through the overridden factory method.
 */
using System.Drawing.Drawing2D;

using BriveVik.Common.Controls.Dialogs;

namespace BriveVik.Classify.WinForms.UI
{
    public class PalFileBrowserDialog : ThumbnailBrowser
    {
        public PalFileBrowserDialog()
            : base()
        {
        }

        protected override PageThumbnailBrowser CreatePageThumbnailBrowser()
        {
            return new PagePalFileBrowser();
        }
    }
}
