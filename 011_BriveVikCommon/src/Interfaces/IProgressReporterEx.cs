using BriveVik.Common.EventsHandling;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Convenient methods to support reporting progress
    /// </summary>
    public interface IProgressReporterEx
    {
        /// <summary>
        /// Raises ProgressChanged with the given args.
        /// </summary>
        void RaiseProgressChanged(ProgressEventArgs e);
    }
}
