/*
 * Like IPhysicalMapConnectionString, but for a separate, settable info connection string.
 */
namespace BriveVik.Maps.Providers
{
    public interface IPhysicalMapInfoConnectionString
    {
        #region Interface IPhysicalMapInfoConnectionString

        string InfoConnectionString
        {
            get;
            set;
        }
        
        #endregion
    }
}
