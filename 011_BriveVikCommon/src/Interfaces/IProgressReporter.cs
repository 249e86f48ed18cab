/*
 * Three property contracts, each read/write: one holds a WeakEvent of progress handlers, one an
 * IProgressReporterEx and one a ProgressReporter.
 */
using BriveVik.Common.EventsHandling;

namespace BriveVik.Common.Interfaces
{
    public interface IProgressReporter
    {
        WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }

    public interface IProgressReporterExProperty
    {
        IProgressReporterEx ProgressReporterEx { get; set; }
    }

    public interface IProgressReporterProperty
    {
        ProgressReporter ProgressReporter { get; set; }
    }
}
