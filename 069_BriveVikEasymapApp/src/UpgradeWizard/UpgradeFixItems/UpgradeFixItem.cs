namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    using BriveVik.Easymap.App.Doc;

    /// <summary>UpgradeItem</summary>
    public abstract class UpgradeFixItem
    {
        /// <summary>
        /// UpgradeFixItem führt vor dem Laden eines neuen Dokuments in alter Version XML-Ersetzungen von zum
        /// Feststellen der Versionsnummer verwendeten Attributen aus.
        /// </summary>
        /// <param name="docVersionMin">
        /// DateiVersion, ab der dieser UpgradeItem angewendet wird.
        /// </param>
        /// <param name="docVersionMax">
        /// DateiVersion, ab der dieser UpgradeItem nicht mehr angewendet wird.
        /// </param>
        protected UpgradeFixItem(Version docVersionMin, Version docVersionMax)
        {
            // Both bounds are inclusive; see CheckUpgrade.
            this.m_DocVersionMin = docVersionMin;
            this.m_DocVersionMax = docVersionMax;
        }

        /// <summary>
        /// Zu bearbeitende Unterversion min.
        /// </summary>
        public Version DocVersionMin
        {
            get
            {
                return this.m_DocVersionMin;
            }
        }

        /// <summary>
        /// Zu bearbeitende Unterversion max.
        /// </summary>
        public Version DocVersionMax
        {
            get
            {
                return this.m_DocVersionMax;
            }
        }

        /// <summary>
        /// Prüft, ob der Fix für die Dokumentversion anzuwenden ist.
        /// </summary>
        /// <param name="docVersion">Version des Dokuments</param>
        /// <returns>true, wenn die Dokumentversion im bearbeiteten Versionsbereich liegt.</returns>
        public virtual bool CheckUpgrade(Version docVersion)
        {
            // Inclusive range; for example 9.0.6 to 9.0.7 matches 9.0.6 and 9.0.7. A null
            // docVersion compares below any version and gives false.
            return (docVersion >= this.DocVersionMin) && (docVersion <= this.DocVersionMax);
        }

        /// <summary>
        /// Dokumentenupgradefix
        /// </summary>
        /// <param name="wnd">Hosting von UI Elementen</param>
        /// <param name="doc">Dokument</param>
        /// <param name="reader">wenn das Dokument vor dem Laden in einem XmlReader
        /// bearbeitet wuerde.</param>
        public void RunUpgradeFix(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Logs the concrete fix type before running, so a failing fix can be found in the
            // trace.
            System.Diagnostics.Trace.TraceInformation("UpgradeWizard.RunUpgrade: {0}", this.GetType().Name);
            this.Run(wnd, doc, reader);
        }

        #region Overrideables

        /// <summary>
        /// Dokumentenupgradefix
        /// </summary>
        /// <param name="wnd">Hosting von UI Elementen</param>
        /// <param name="doc">Dokument</param>
        /// <param name="reader">wenn das Dokument vor dem Laden in einem XmlReader
        /// bearbeitet wuerde.</param>
        protected abstract void Run(IWin32Window wnd, EMDocument doc, XmlReader reader);

        #endregion Overrideables
        #region Attributes

        /// <summary>
        /// von der UpgradeItem zu bearbeitende Versionsnummer
        /// </summary>
        protected System.Version m_DocVersionMin;

        /// <summary>
        /// von der UpgradeItem zu bearbeitende Versionsnummer
        /// </summary>
        protected System.Version m_DocVersionMax;

        #endregion Attributes
    }
}
