/*
 * An index that also enumerates its GroupingElement entries and returns a GroupingElement for a
 * key through GetAll.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Indexing
{
    public interface ISimpleIndex : IIndex, IEnumerable<GroupingElement>, IEnumerable
    {
        GroupingElement GetAll(object key);
    }
}
