/*
 * Turns a text description of a key set into a tree of nodes that answers whether a given key
 * belongs to the set. The text is split by list delimiters into entries, and each entry is split
 * by interval delimiters into one value or a from/to pair. Each value becomes a prefix or
 * exact-match node, or a wildcard node when like syntax is on and a resolver has been installed
 * through InitLikeSyntax. Delimiters and flags are taken from the static defaults when an instance
 * is created, so reassigning the defaults later does not affect existing parsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings.KeyCollectionParserNodes;

namespace BriveVik.Common.Strings
{
    public class KeyCollectionParser
    {
        /// <summary>
        /// Space is not in the default list; only when space is added are spaces around interval
        /// delimiters removed before splitting.
        /// </summary>
        public static string[] DefaultListDelimiters { get; set; } = new string[] {";", ",", "+", "\t", "\n"};
        public static string[] DefaultIntervalDelimiters { get; set; } = new string[] {"-","...","->","‒","–","—","―","…","⋯"};
        public static bool DefaultAllowPrefixes { get; set; } = true;
        public static bool DefaultAllowLikeSyntax { get; set; } = true;
        
        private Dictionary<string,Regex> _currentIntervallSpaceChecks;

        public string[] ListDelimiters
        {
            get
            {
                return _listDelimiters;
            }
            set
            {
                _listDelimiters = value;
                OnDelimiterSettingsChanged();
            }
        }
        private string[] _listDelimiters = DefaultListDelimiters;

        public string[] IntervalDelimiters
        {
            get
            {
                return _intervalDelimiters;
            }
            set
            {
                _intervalDelimiters = value;
                OnDelimiterSettingsChanged();
            }
        }
        private string[] _intervalDelimiters = DefaultIntervalDelimiters;

        public bool AllowPrefixes { get; set; } = DefaultAllowPrefixes;
        public bool AllowLikeSyntax { get; set; } = DefaultAllowLikeSyntax;

        /// <summary>
        /// Installs the resolver for all parsers in the process; until it is set, '*' and '?' are
        /// treated as ordinary text.
        /// </summary>
        public static void InitLikeSyntax(LikePatternResolverFunc resolveLikePattern)
        {
            KeyCollectionParserNodes.LikeNode.LikePatternResolver = resolveLikePattern;
        }

        public IKeyCollectionParserTester Parse(string s)
        {
            return ParseList(s);
        }

        Node ParseList(string s)
        {
            s = HandleSpacesAroundIntervalDefs(s);
            // Empty entries are dropped, so "A;;B" gives two entries, and an empty or
            // delimiter-only string gives an EmptyNode that matches nothing.
            var ss = s.Split(ListDelimiters,StringSplitOptions.RemoveEmptyEntries);

            if (ss.Length == 0)
            {
                return new EmptyNode();
            }
            else if (ss.Length == 1)
            {
                // A single entry is returned without a list wrapper.
                return ParseInterval(ss[0]);
            }
            else
            {
                var nd = new ListeNode();
                foreach (var _s in ss)
                {
                    var intervallNode = ParseInterval(_s);
                    nd.Nodes.Add(intervallNode);
                }
                return nd;
            }
        }

        Node ParseInterval(string s)
        {
            // Longer delimiters are tried first, so "A->B" splits at "->" into A and B instead of
            // splitting at "-" and leaving ">B".
            var ss = s.Split(IntervalDelimiters.OrderByDescending(d => d?.Length ?? 0).ToArray(), StringSplitOptions.RemoveEmptyEntries);
            // More than two parts, as in "1-5-9", turn the whole entry into an EmptyNode rather
            // than raising an error. An open bound such as "-5" loses its empty side and becomes
            // the single value 5.
            if (ss.Length < 1 || ss.Length > 2)
            {
                return new EmptyNode();
            }
            else if (ss.Length == 1)
            {
                return ParseSingleValue(ss[0]);
            }
            else
            {
                TraceHelper.Assert(ss.Length==2);
                var nd = new IntervalNode();
                nd.Von = ParseSingleValue(ss[0]);
                nd.Bis = ParseSingleValue(ss[1]);
                return nd;
            }
        }

        Node ParseSingleValue(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                // Null marks an absent bound, which IntervalNode skips.
                return null;
            }

            // Wildcard patterns are kept untrimmed, while plain values are trimmed below, so " 12
            // " matches as 12.
            if (AllowLikeSyntax && KeyCollectionParserNodes.LikeNode.IsLikePattern(s))
            {
                var nd1 = new KeyCollectionParserNodes.LikeNode();
                nd1.Pattern = s;
                return nd1;
            }

            var nd = new SimpleNode(AllowPrefixes);
            nd.Prefix = s.Trim();
            return nd;
        }

        /// <summary>
        /// Rebuilds one regex per interval delimiter when space is a list delimiter, and leaves the
        /// field null otherwise.
        /// </summary>
        void FillIntervallSpaceChecks()
        {
            _currentIntervallSpaceChecks = null;
            if (!ListDelimiters.Contains(" "))
            {
                return;
            }
            _currentIntervallSpaceChecks = new Dictionary<string, Regex>();
            foreach (var d in IntervalDelimiters)
            {
                _currentIntervallSpaceChecks[d] = new Regex("\\s+" + d + "\\s+");
            }
        }

        /// <summary>
        /// Removes one space on each side of every interval delimiter, so "1 - 5" becomes the
        /// single entry "1-5" instead of being split on its spaces into three entries.
        /// </summary>
        string HandleSpacesAroundIntervalDefs(string s)
        {
            if (!ListDelimiters.Contains(" "))
            {
                //Nur wenn SPACE als ListenDelimiter definiert ist, sind auch Leerzeichen um die }-" Operatoren erlaubt
                return s;
            }

            foreach (var d in IntervalDelimiters)
            {
                s = s.Replace(" " + d, d);
                s = s.Replace(d + " ", d);
            }

            return s;
        }


        /// <summary>
        /// This runs only from the two delimiter setters, not from the constructor, so the space
        /// checks stay null until a delimiter list is assigned.
        /// </summary>
        void OnDelimiterSettingsChanged()
        {
            FillIntervallSpaceChecks();
        }
    }
}
