/*
 * Matches keys that lie between the Von and Bis bounds of a parsed "from-to" entry; a key that
 * either bound matches directly is always inside the range.
 */
using System;
using System.Linq;

namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    class IntervalNode : Node
    {
        public Node Von { get; set; }
        public Node Bis { get; set; }

        public override bool Contains(string key)
        {
            if (Von != null && Von.Contains(key)
                ||
                Bis != null && Bis.Contains(key))
            {
                return true;
            }
            // Each bound is padded with zeros or cut to the key's length before comparing, so Von
            // "12" against the key "1234" compares "1200". When prefixes are off, a key whose
            // length differs from the bound's is rejected.
            if (Von != null)
            {
                var nd = Von as SimpleNode;
                if (nd != null && !nd.AllowPrefixes && key.Length != nd.Prefix.Length)
                {
                    return false;
                }
                if (nd != null && nd.CompareTo(key) > 0)
                {
                    return false;
                }
            }
            // With Bis "12", the key "1300" is compared against "1200" and rejected, while "1299"
            // was already accepted above because it starts with 12. A null bound leaves its side
            // open.
            if (Bis != null)
            {
                var nd = Bis as SimpleNode;
                if (nd != null && !nd.AllowPrefixes && key.Length != nd.Prefix.Length)
                {
                    return false;
                }
                if (nd != null && nd.CompareTo(key) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
