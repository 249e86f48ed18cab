/*
 * Combines the nodes of a delimiter-separated list: a key is contained when any child contains it,
 * checking children in order and stopping at the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    class ListeNode : Node, IKeyCollectionParserEnumerator
    {
        public List<Node> Nodes { get; private set; } = new List<Node>();

        public override bool Contains(string key)
        {
            var found = Nodes.Where((_nd) =>
                 {
                     return _nd.Contains(key);
                 }).FirstOrDefault();

            return found != null;
        }

        /// <summary>
        /// Keys can be enumerated only when every child can, such as a list of exact values; a
        /// single prefix or interval child makes the whole list non-enumerable. An empty list
        /// returns true.
        /// </summary>
        bool IKeyCollectionParserEnumerator.CanEnumKeys()
        {
            return Nodes.TrueForAll((_nd) =>
                 {
                     return (_nd is IKeyCollectionParserEnumerator) && ((IKeyCollectionParserEnumerator)_nd).CanEnumKeys();
                 });
        }

        IEnumerable<string> IKeyCollectionParserEnumerator.EnumKeys()
        {
            IEnumerable<string> ret = Enumerable.Empty<string>();
            foreach (var nd in Nodes)
            {
                var nd1 = nd as IKeyCollectionParserEnumerator;
                if (nd1 != null && nd1.CanEnumKeys())
                {
                    // Union removes duplicates, so a key listed twice is returned once; the
                    // combined query runs when the result is enumerated.
                    ret = ret.Union(nd1.EnumKeys());
                }
            }
            return ret;
        }
    }
}
