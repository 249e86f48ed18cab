/*
 * Thumbnail browsing for .symset files: a page that loads each file and renders its symbols into a
 * thumbnail, and a dialog that uses that page. Any failure while loading or drawing is logged and
 * shown as the unavailable image.
 */
using System;

using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Common.SymbolSets
{
  public class PageSymbolsetBrowserBrowser : PageThumbnailBrowser
  {
    public PageSymbolsetBrowserBrowser()
    {
      this.Filter = "Symbolgruppen (*.symset)|*.symset";
    }

    /// <summary>
    /// Loading happens outside the lock; only rendering is serialized on this page instance. A null
    /// thumbnail also yields _ImageUnavail.
    /// </summary>
    protected override IImage GenerateThumbnail(string filename)
    {
      try
      {
        SymbolSet symSet = new SymbolSet();
        symSet.Load(filename);

        lock (this)
        {
          IImage ret = symSet.GenerateThumbnail(ImageSize, WinformsFactory.Default);
          if (ret == null)
            return _ImageUnavail;
          return ret;
        }
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError("PalFileBrowserDialog.GenerateThumbnail", ex, true);
        return _ImageUnavail;
      }
    }
  }

  public class SymbolsetBrowserBrowserDialog : ThumbnailBrowser
  {
    public SymbolsetBrowserBrowserDialog()
      : base()
    {

    }

    /// <summary>
    /// Supplies the symbol-set page in place of a generic thumbnail page.
    /// </summary>
    protected override PageThumbnailBrowser CreatePageThumbnailBrowser()
    {
      return new PageSymbolsetBrowserBrowser();
    }
  }
}
