/*
 * Adapts an existing IDataTable to IResultTableProvider. It hands back that same table and uses
 * its TableName as the caption.
 */
namespace BriveVik.Data.Interfaces
{
    public class ResultTableProviderFromDataTable : IResultTableProvider
    {
        IDataTable dt;

        public ResultTableProviderFromDataTable(IDataTable dt)
        {
            this.dt = dt;
        }
        #region IResultTableProvider Members

        public IDataTable GetResultTable()
        {
            return dt;
        }

        public string Caption
        {
            get {
                return dt.TableName;
            }
        }

        #endregion
    }

   
}
