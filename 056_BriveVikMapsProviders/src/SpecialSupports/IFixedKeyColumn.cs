/*
 * Two interfaces that each expose one fixed column name, one for the key column and one for the
 * name column.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IFixedKeyColumn
    {
        #region Interface IFixedKeyColumn

        string KeyColumnName { get; }
        #endregion
    }


    public interface IFixedNameColumn
    {
        #region Interface IFixedNameColumn

        string NameColumnName { get; }
        #endregion
    }
}
