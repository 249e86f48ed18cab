/*
 * Adapts the isoline analysis to the application: isoline retrieval is enabled only for the Pro
 * edition with services switched on, the implementation saves no results, and new results mark the
 * document modified. Background progress from all instances is combined in the document's
 * background display through a shared counter, while foreground progress goes to the base class.
 * Error messages from the credits support take precedence over the default isoline message.
 */
using System;
using System.Data.Common;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using System.CodeDom;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Recordbased
{
    internal class EMIsolinienanalyse : Maps.Analysis.Recordbased.Isolinienanalyse, Easymap.App.Analysen.IAnalysisCustomInstertionLicense
    {
        /// <summary>
        /// Shared by all instances: how many instances have background progress running; the
        /// document's background display stays on while it is above zero.
        /// </summary>
        private static int _progressRunningCount = 0;
        /// <summary>
        /// Makes each instance count at most once in _progressRunningCount, however many updates it
        /// sends.
        /// </summary>
        private bool progressRunning = false;

        public EMIsolinienanalyse()
        {
        }

        protected override bool EnableRetrieveIsolines()
        {
            return EMApplication.Current.IsPro && GlobalSettings.ServicesEnabledSwitch.Value;
        }

        protected override ShapeOutputAnalysisImplementation CreateImplementation()
        {
            var newImpl = (IsolinienanalyseImplementation)base.CreateImplementation();
            newImpl.ResultPersistance = Maps.Analysis.Common.IsolinienanalyseImplementation.ResultPersistanceModes.NoSave;
            return newImpl;
        }

        #region IAnalysisCustomInstertionLicense Members

        /// <summary>
        /// Creation is allowed for every document.
        /// </summary>
        bool IAnalysisCustomInstertionLicense.AllowCreateAnalysis(EMDocument doc)
        {
            return true;
        }

        /// <summary>
        /// The assertion marks this path as not expected; if reached anyway, the analysis is shown
        /// disabled.
        /// </summary>
        AnalysisNotLicensedDisplayModes IAnalysisCustomInstertionLicense.GetAnalysisNotLicensedDisplayMode()
        {
            TraceHelper.Assert(false, "Sollte hier nicht mehr hinkommen");
            return AnalysisNotLicensedDisplayModes.ShowDisabled;
        }

        #endregion

        protected override void RaiseProgressChanged(BriveVik.Common.Interfaces.ProgressEventArgs args, bool isBackgroundProgress)
        {
            if (!isBackgroundProgress)
            {
                base.RaiseProgressChanged(args, isBackgroundProgress);
                return;
            }

            // Background progress is dropped entirely when no document service is available,
            // leaving the counter unchanged.
            EMDocument doc = this.GetService<EMDocument>();
            if (doc == null)
                return;

            if (args.Finished)
            {
                if (progressRunning)
                {
                    // Example: two instances start, the counter goes 0 to 1 (display enabled) and
                    // 1 to 2; the first to finish brings it to 1, the second to 0, which disables
                    // the display.
                    if (--_progressRunningCount <= 0)
                        doc.DisableProgressBackground();
                }

                progressRunning = false;
            }
            else
            {
                if (!progressRunning)
                {
                    progressRunning = true;
                    if (_progressRunningCount++ == 0)
                        doc.EnableProgressBackground();
                }

                // Percent is on a 0 to 100 scale and is passed as a fraction, e.g. 50 becomes 0.5.
                if (args.Percent.HasValue)
                    doc.SetProgressBackground(args.Percent.Value / 100f, args.Text);
            }
        }

        protected override string GetDetailIsolineErrorMessage(Exception ex, string defaultMessage)
        {
            // A non-null message from CreditsErrorSupport replaces the default; otherwise the base
            // class decides.
            string msg = CreditsErrorSupport.GetDetailErrorMessage(ex);

            if (msg != null)
                return msg;
            else
                return base.GetDetailIsolineErrorMessage(ex, defaultMessage);
        }

        #region IRecordbasedAnalysis Members

        protected override void OnNewResultsAvailable()
        {
            base.OnNewResultsAvailable();

            EMDocument doc = this.GetService<EMDocument>();
            // Skipped without a document or when either the document or this analysis is disposed,
            // so results arriving after closing mark nothing modified.
            if (doc == null || doc.IsDisposed || this.IsDisposed)
                return;
            doc.SetModified();
        }



        #endregion
    }
}
