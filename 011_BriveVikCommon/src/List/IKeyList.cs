using System.Collections;
using System.ComponentModel;

namespace BriveVik.Common.List
{
    /// <summary>
    /// A typed list whose rows can be looked up by the value of their key column.
    /// </summary>
    public interface IKeyList : IList, ITypedList, IKeyInformation
    {
    }
}
