/*
 * CanEnumKeys reports whether EnumKeys can list keys, and Contains tests a single key.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Strings
{
    public interface IKeyCollectionParserEnumerator
    {
        bool CanEnumKeys();
        IEnumerable<string> EnumKeys();
    }

    public interface IKeyCollectionParserTester
    {
        bool Contains(string key);
    }
}
