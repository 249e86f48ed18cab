using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Easymap.Tests
{
    /// <summary>
    /// The program's UI thread context, played by the test's thread: what is posted to it (the rest of an await) runs when the
    /// test's loop asks. Mono's Windows Forms context posts to the thread that made it first, in a full run another test's.
    /// </summary>
    internal sealed class TestThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<Action> m_posted = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback d, object state)
        {
            m_posted.Enqueue(() => d(state));
        }

        public void RunPending()
        {
            while (m_posted.TryDequeue(out Action action))
                action();
        }
    }
}
