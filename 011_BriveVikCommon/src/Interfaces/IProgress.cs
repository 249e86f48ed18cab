/*
 * BeginOperation returns a disposable handle for a titled operation and takes an optional
 * CancellationTokenSource. The handle exposes a CancellationToken and accepts Progress reports.
 */
using System;
using System.Threading;

namespace BriveVik.Common.Interfaces
{
    public interface IProgress
    {
        IProgressOperation BeginOperation(
                                            string title,
                                            CancellationTokenSource cancelationTokenSource = null);
    }

    public interface IProgressOperation : IDisposable
    {
        CancellationToken CancellationToken { get; }

        void Progress(ProgressOperationArgs args);
    }
}
