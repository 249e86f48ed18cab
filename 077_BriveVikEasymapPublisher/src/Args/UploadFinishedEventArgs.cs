using System;

namespace BriveVik.Easymap.Publisher.Args
{
    /// <summary>
    /// Built once and read-only afterwards; all three values are fixed by the constructor.
    /// </summary>
    public class UploadFinishedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        ///   Creates an new UploadFinishedEventArgs.
        /// </summary>
        /// <param name="catalogID">ID of the upload catalog.</param>
        /// <param name="url">URL of the uploaded package.</param>
        /// <param name="cancelled">True if the upload was cancelled.</param>
        public UploadFinishedEventArgs(string catalogID, string url, bool cancelled)
        {
            CatalogID = catalogID;
            Url = url;
            // A cancelled upload still raises this event, so handlers must check IsCancelled
            // before using CatalogID or Url.
            IsCancelled = cancelled;
        }

        #endregion Constructor

        #region Public Properties

        #region CatalogID

        /// <summary>
        ///   ID of the uploaded catalog.
        /// </summary>
        public string CatalogID { get; private set; }

        #endregion CatalogID

        #region URL

        /// <summary>
        ///   URL of the upload.
        /// </summary>
        public string Url { get; private set; }

        #endregion URL

        #region IsCancelled

        /// <summary>
        ///   True if the upload was cancelled.
        /// </summary>
        public bool IsCancelled { get; private set; }

        #endregion IsCancelled

        #endregion Public Properties
    }
}
