using System;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// One progress report of an operation (IProgressOperation.Progress).
    /// </summary>
    public class ProgressOperationArgs : EventArgs
    {
        /// <summary>Title of the operation step.</summary>
        public string Title { get; set; }

        /// <summary>Additional message text.</summary>
        public string Message { get; set; }

        /// <summary>0..100, or null if unknown.</summary>
        public float? Percent { get; set; }

        /// <summary>True if the progress bar runs as marquee (no known percentage).</summary>
        public bool ProgressMarquee { get; set; }
    }
}
