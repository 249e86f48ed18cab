using System;

namespace BriveVik.Easymap.Publisher.Args
{
    /// <summary>
    /// Reports progress of one file, not of the whole upload.
    /// </summary>
    public class UploadFileStatusChangedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        ///   Creates a new UploadFileStatusChangedEventArgs.
        /// </summary>
        /// <param name="percentage">Value of percent, range 0-100.</param>
        public UploadFileStatusChangedEventArgs(int percentage)
        {
            // Stored without clamping, so values outside 0-100 pass through unchanged.
            Percentage = percentage;
        }

        #endregion Constructor

        #region Public Properties

        #region Percentage

        /// <summary>
        ///   Current progress of the current file.
        ///   Range 0-100.
        /// </summary>
        public int Percentage { get; private set; }

        #endregion Percentage

        #endregion Public Properties
    }
}
