/*
 * Node for an empty or unparseable entry. It contains no key and enumerates an empty key set, so
 * it never stops a ListeNode from enumerating its keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    class EmptyNode : Node, IKeyCollectionParserEnumerator
    {
        public static EmptyNode Instance { get; private set; } = new EmptyNode();

        public override bool Contains(string key)
        {
            return false;
        }

        bool IKeyCollectionParserEnumerator.CanEnumKeys()
        {
            return true;
        }

        IEnumerable<string> IKeyCollectionParserEnumerator.EnumKeys()
        {

            return Enumerable.Empty<string>();
        }
    }
}
