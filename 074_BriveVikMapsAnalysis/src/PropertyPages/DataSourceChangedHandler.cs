/*
 * Delegate types for data-source change notifications and key-based selection and description
 * callbacks.
 */
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.PropertyPages
{
    public delegate void DataSourceChangedHandler(IDataSource t);

    public delegate bool SelectionProvider(object key);

    public delegate string DescriptionProvider(object key);
}
