/*
 * Declares a single lookup that turns an integer object ID into a result-table index.
 */
namespace BriveVik.Maps.Analysis.Data.ResultTables.Internal
{
    internal interface IResultTableIndexMapping
    {
        int ObjectIDToResultTableIndex(int objectId);
    }
}
