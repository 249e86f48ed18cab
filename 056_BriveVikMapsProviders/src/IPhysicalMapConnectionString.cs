/*
 * Gives read and write access to a physical map's connection string.
 */
namespace BriveVik.Maps.Providers
{
    public interface IPhysicalMapConnectionString
    {
        #region Interface IPhysicalMapConnectionString

        string ConnectionString
        {
            get;
            set;
        }
        
        #endregion
    }
}
