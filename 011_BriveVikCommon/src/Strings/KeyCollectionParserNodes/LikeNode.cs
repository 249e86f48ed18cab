/*
 * Matches keys against a wildcard pattern by passing them to the process-wide resolver that
 * KeyCollectionParser.InitLikeSyntax installs.
 */
using System;
using System.Linq;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    internal class LikeNode : Node
    {
        public string Pattern { get; set; }


        public static bool IsLikePattern(string s)
        {
            // Text counts as a pattern only when a resolver is installed and the text contains '*'
            // or '?'; otherwise it is parsed as a plain value.
            return (LikePatternResolver!=null && (s.Contains("*") || s.Contains("?")));
        }


        public static LikePatternResolverFunc LikePatternResolver { get; set; }

        public override bool Contains(string key)
        {
            // Without a resolver the node raises an assertion and matches nothing.
            if (LikePatternResolver == null)
            {
                TraceHelper.Assert(false);
                return false;
            }
            var b = LikePatternResolver(key, Pattern);
            return b;
        }
    }
}
