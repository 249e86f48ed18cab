/*
 * An aggregated data source that holds an IView reference, reports itself as root identity, turns
 * off inner property syncing, and clears the view when disposed.
 */
namespace BriveVik.Data.Common.Views
{
    public class AggregatedViewDataSource : Common.Specialized.AggregatedDataSource, IViewProperty
    {
        public AggregatedViewDataSource()
        {
            this.SyncInnerProperties = false;
        }

        public override bool IsRootIdentity
        {
            get
            {
                return true;
            }
        }

        public IView View { get; set; }

        public override void Dispose()
        {
            base.Dispose();
            this.View = null;
        }
    }
}
