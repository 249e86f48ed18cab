/*
 * Adapts the Graphanalyse base class to this application. Routes can be used only in Pro
 * installations with services switched on, HTTP 403 routing failures show the credits message from
 * CreditsErrorSupport, and each new result marks the owning document as modified.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Recordbased
{
  internal class EMGraphanalyse : Graphanalyse
  {
    protected override bool EnableUseRoutes()
    {
      return EMApplication.Current.IsPro && GlobalSettings.ServicesEnabledSwitch.Value;
    }

    protected override string GetDetailRoutingErrorMessage(Exception ex, string defaultMessage)
    {
      string message = CreditsErrorSupport.GetDetailErrorMessage(ex);
      if (message != null)
      {
        return message;
      }

      return base.GetDetailRoutingErrorMessage(ex, defaultMessage);
    }

    protected override void OnNewResultsAvailable()
    {
      base.OnNewResultsAvailable();

      var doc = this.GetService<EMDocument>();
      // Results can arrive after the document or this analysis has been disposed. In that case the
      // document is not marked.
      if (doc == null || doc.IsDisposed)
        return;
      if (IsDisposed)
        return;

      doc.SetModified();
    }
  }
}
