/*
 * Delays an action and runs it only if no newer call arrives within the delay, so a burst of calls
 * ends in a single run. Each call cancels and replaces the shared token source, which turns the
 * pending delay into a TaskCanceledException that is swallowed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public class Debouncer
    {
        private CancellationTokenSource _cts;
        private readonly TimeSpan _delayTime;

        public Debouncer(TimeSpan delayTime)
        {
            _delayTime = delayTime;
        }

        public void Invoke(Action action)
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();

            var token = _cts.Token;

            // The action runs on a thread-pool thread started by Task.Run, not on the caller's
            // thread; with a 300 ms delay, calls at 0, 100 and 200 ms run only the third action,
            // at about 500 ms.
            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(_delayTime, token);
                    if (!token.IsCancellationRequested)
                    {
                        action.Invoke();
                    }
                }
                catch (TaskCanceledException)
                {
                    // Expected if a newer task started
                }
            }, token);
        }

    }
}
