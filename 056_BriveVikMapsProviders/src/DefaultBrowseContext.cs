/*
 * Minimal browse context. BeginUpdates and EndUpdates do nothing, and the properties carry the
 * result handler, the cancellation token and two flags. Dispose only drops the handler reference.
 * All members are virtual, so subclasses can add behaviour.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Browsing;
using System.Threading;

namespace BriveVik.Maps.Providers
{
    public class DefaultBrowseContext : IBrowseContext
    {
        public BrowseResultHandler BrowseResultHandler { get; set; }

        public CancellationToken CancellationToken { get; set; }
        public bool IsDefaultFolder { get; set; }
        public bool ClearCache { get; set; }

        public virtual void BeginUpdates()
        {
        }

        public virtual void Dispose()
        {
            this.BrowseResultHandler = null;
        }

        public virtual void EndUpdates()
        {
        }
    }
}
