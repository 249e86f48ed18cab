/*
 * Exposes a read-only Name for any implementing object.
 */
namespace BriveVik.Maps.Providers
{
    public interface INameProperty
    {
        #region Interface INameProperty

        string Name
        {
            get;
        }

        #endregion
    }
}
