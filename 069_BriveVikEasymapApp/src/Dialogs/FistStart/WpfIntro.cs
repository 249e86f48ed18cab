using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
  /// <summary>
  /// The animated WPF intro of the first-start pages (pageSelectLicenseWpf in an ElementHost).
  /// WPF and WindowsFormsIntegration are touched only inside this class, so a page still loads
  /// where they are missing (Mono has neither): the intro's place then stays an empty panel and
  /// the page shows its command panel at once, as the intro does when its animation completes.
  /// </summary>
  internal static class WpfIntro
  {
    private static bool s_Available = true;

    /// <summary>
    /// The host of the intro, or an empty panel when WPF can't be loaded.
    /// </summary>
    public static Control CreateHost()
    {
      if (s_Available)
      {
        try
        {
          return InternalCreateHost();
        }
        catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is TypeLoadException)
        {
          TraceHelper.TraceWarning(ex);
          s_Available = false;
        }
      }
      return new Panel();
    }

    /// <summary>
    /// Links the intro in host back to page (null clears the link). Without the intro a page
    /// gets its command panel shown right away.
    /// </summary>
    public static void Link(Control host, ISetPanelVisible page)
    {
      if (host is Panel)
      {
        if (page != null)
        {
          page.PanelVisible = true;
        }
        return;
      }
      if (host != null)
      {
        InternalLink(host, page);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Control InternalCreateHost()
    {
      ElementHost host = new ElementHost();
      host.Child = new pageSelectLicenseWpf();
      return host;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InternalLink(Control host, ISetPanelVisible page)
    {
      pageSelectLicenseWpf intro = ((ElementHost)host).Child as pageSelectLicenseWpf;
      if (intro != null)
      {
        intro.WizardPage = page;
      }
    }
  }
}
