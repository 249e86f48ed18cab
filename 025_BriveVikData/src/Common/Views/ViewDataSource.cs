/*
 * A DataSource that belongs to a view. It always reports identity and root identity, turns off
 * inner property syncing when constructed, and drops its View reference after base disposal.
 */
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views
{
  public class ViewDataSource: DataSource, IViewProperty
  {
    public ViewDataSource()
    {
      SyncInnerProperties = false;
    }

    public override bool IsRootIdentity => true;

    protected internal override bool HasIdentity {
      get {
        return true;
      }
    }
    #region IViewProperty Members
    public IView View
    {
      get;
      set;
    }
    #endregion

    public override void Dispose()
    {
      base.Dispose();
      View = null;
    }
  }
}
