namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM93
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Xml;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Maps.Analysis.Layers;

    /// <summary>
    /// Korrigiert fehlerhafte SymbolAnalysisLayer in Dokumenten der Versionen 9.2.1 bis 9.3.3.
    /// </summary>
    internal class UpgradeFix3 : UpgradeFixItem
    {
        /// <inheritdoc cref="UpgradeFix3"/>
        public UpgradeFix3()
            : base(new System.Version("9.2.1"), new System.Version("9.3.3"))
        {
        }

        /// <inheritdoc />
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Only touches layers already loaded into the node manager, so it runs on objects
            // after loading.
            foreach (SymbolAnalysisLayer sal in LTComponentHelper.FindByType<SymbolAnalysisLayer>(doc.NodeManager))
            {
                // The reader is only used as a service provider; if it is not one, the fix still
                // runs but logs nothing.
                this.FixAnalysisLayer(sal, reader as IServiceProvider);
            }
        }

        /// <summary>
        /// Prüft, ob der SymbolAnalysisLayer den Fehler hat.
        /// </summary>
        /// <param name="sal">
        /// The sal.
        /// </param>
        /// <returns>
        /// The analysis has error.
        /// </returns>
        private bool AnalysisHasError(SymbolAnalysisLayer sal)
        {
            return SymbolAnalysisLayer.EmUpgradeFix3Support.CheckBuggy(sal);
        }

        /// <summary>
        /// Repariert den SymbolAnalysisLayer, falls er fehlerhaft ist, und protokolliert die Korrektur.
        /// </summary>
        /// <param name="sal">
        /// The sal.
        /// </param>
        /// <param name="sp">
        /// The sp.
        /// </param>
        private void FixAnalysisLayer(SymbolAnalysisLayer sal, IServiceProvider sp)
        {
            // Wenn ok...
            if (!this.AnalysisHasError(sal))
            {
                return;
            }

            // Only reached for layers the check reports as faulty; good layers are left alone.
            SymbolAnalysisLayer.EmUpgradeFix3Support.FixBug(sal);

            // Logging is optional; with no provider or no logger the fix runs silently.
            IXmlStatusLogger sl = sp != null ? sp.GetService<IXmlStatusLogger>() : null;
            if (sl != null)
            {
                string text = string.Format("{0} {1}", UpgradeFixItems_Resources.Analyse, ((LTComponent)sal.Analyse).Caption);
                string message = UpgradeFixItems_Resources.MsgUpgradeFix3;
                sl.Log(new XmlStatusLoggerArgs(XmlStatusInfoType.Verbose, text, message));
            }
        }
    }
}
