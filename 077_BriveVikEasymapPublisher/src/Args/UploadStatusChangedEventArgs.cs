using System;

namespace BriveVik.Easymap.Publisher.Args
{
    public enum UploadStatus
    {
        Running,
        Finished
    }

    /// <summary>
    /// Message is read-only after construction, while StepPercent and UploadStatus can still be
    /// changed by handlers.
    /// </summary>
    public class UploadStatusChangedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        ///   Initializes a new instance of the UploadStatusChangedEventArgs class.        
        /// </summary>
        /// <param name="status">Status of the upload that has been changed.</param>
        /// <param name="message">Associated message.</param>
        /// <param name="stepPercent">The lenght of an progress step in percent. Addition with the further steps should be 1.0</param>
        public UploadStatusChangedEventArgs(UploadStatus status, string message, int stepPercent)
        {
            Message = message;
            UploadStatus = status;
            // Despite the doc's "1.0", this is an int percentage; for example four steps of 25
            // each make up a full 100.
            StepPercent = stepPercent;
        }

        #endregion Constructor

        #region Public Properties

        #region Message

        /// <summary>
        ///   Gets or sets the associated message.
        /// </summary>
        public string Message { get; private set; }

        #endregion Message

        #region StepPercent

        /// <summary>
        /// The lenght of an progress step in percent. Addition with the further steps should be 1.0
        /// </summary>
        public int StepPercent { get; set; }

        #endregion StepPercent

        #region UploadStatus

        /// <summary>
        /// Status of the upload progress.
        /// </summary>
        public UploadStatus UploadStatus { get; set; }

        #endregion UploadStatus

        #endregion Public Properties
    }
}
