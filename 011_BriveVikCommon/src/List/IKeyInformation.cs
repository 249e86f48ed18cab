/*
 * Looks up a value by key and names the key column.
 */
using System.Collections.Generic;

namespace BriveVik.Common.List
{
    public interface IKeyInformation
    {
        string KeyColumnName { get; }

        object GetValue( object key );
    }
}
