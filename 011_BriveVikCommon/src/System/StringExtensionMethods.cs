/*
 * Gathers independent string extensions: truncating with a mark, changing case, searching outside
 * brackets, cleaning up line breaks, removing diacritics, comparing common prefixes and suffixes,
 * and hex-encoding hashes. The methods share only the static regexes and the VisibleLineBreak
 * character. Most return null or empty input unchanged. Some, like FilterExcluding,
 * CouldContainDiacritics and ReplaceDiacritics, call string members directly and so need a
 * non-null string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace System
{
   public static class StringExtensionMethods
	{
		public const string AbbreviationMark = "…";

		public static string NullToEmpty(this string s)
		{
			return (s != null) ? s : String.Empty;
		}
		/// <summary>
		/// Null or empty input is returned before the length check, so a negative length only
		/// throws for non-empty strings. The mark is added only when the string is cut, so the
		/// result is longer than length by the mark's length. For example, "abcdef".Right(3, "…")
		/// gives "…def".
		/// </summary>
		public static string Right(this string value, int length, string abbreviationMark = "")
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", "Length must be non-negative.");
			}
			if (length >= value.Length)
			{
				return value;
			}
			return (abbreviationMark + value.Substring(value.Length - length));
		}

		/// <summary>
		/// This mirrors Right, but the mark is appended after the kept prefix: "abcdef".Left(3,
		/// "…") gives "abc…".
		/// </summary>
		public static string Left(this string value, int length, string abbreviationMark = "")
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", "Length must be non-negative.");
			}
			if (length >= value.Length)
			{
				return value;
			}
			return value.Substring(0, length) + abbreviationMark;
		}

		/// <summary>
		/// Wegen der Swlbstlautclusterbehandlung bei der Trennung wird der Wortanfang immer mit Großbuchstaben geschrieben!!
		/// </summary>
		/// <param name="s">Irgendein Wort, z.B. bei Zusammenkopieren von Wörtern könnte viel Weiteres versehentlich großgeschrieben sein</param>
		/// <returns>Das Wort mit Großbuchstabe am Anfang</returns>
		public static string ToInitialCaps(this string s)
		{
			if ((s == null || s.Length == 0))
			{
				return s;
			}
			// Only the first character is raised; all the rest is lowered with invariant rules, so
			// "hELLO" becomes "Hello".
			return s.Substring(0, 1).ToUpperInvariant() + s.Substring(1).ToLowerInvariant();
		}

		/// <summary>
		/// find IndexOf, but ignore the stuff between "open"und "close".
		/// </summary>
		public static int IndexOfWithContext(this string val, Char find, int startindex, Char open, Char close)
		{
			// A start index at or past the end returns -1 instead of throwing.
			if (String.IsNullOrEmpty(val) || val.Length <= startindex)
			{
				return -1;
			}

			// Depth is increased before the find test and decreased after it, so neither bracket
			// character can itself be found at depth 0. For example, "f(a,b),c" with find ',' and
			// brackets '(' and ')' returns 6 and skips the comma at 3.
			int depth = 0;
			for (int i = startindex; i < val.Length; i++)
			{
				char c = val[i];
				if (c == open)
				{
					++depth;
				}
				if (c == find && depth == 0)
				{
					return i;
				}
				if (c == close)
				{
					--depth;
				}
			}
			return -1;
		}

		public static string ReplaceAt(this string str, int index, int length, string replace)
		{
			// The removal length is clamped to what remains, so "abcdef".ReplaceAt(4, 10, "X")
			// gives "abcdX" instead of throwing.
			return str.Remove(index, Math.Min(length, str.Length - index)).Insert(index, replace);
		}

		public static char VisibleLineBreak = '↵';

		/// <summary>
		/// Both the pilcrow and the VisibleLineBreak marker become '\n'. VisibleLineBreak is a
		/// public mutable static field, so callers can change which marker is converted.
		/// </summary>
		public static string PilcrowToNewline(this string val)
		{
			if (val != null)
			{
				return val.Replace('¶', '\n').Replace(VisibleLineBreak, '\n');
			}
			return null;
		}

		public static string RemoveNewlinesSpecial(this string s)
		{
			if (s == null)
			{
				return null;
			}
			// CRLF is normalised first so the regexes only need to match '\n'. The uppercase rule
			// must run before the general hyphen rule, or the hyphen would already be gone. So
			// "Nord-\nSüd" keeps its hyphen as "Nord-Süd", while "Tren-\nnung" joins to
			// "Trennung". "a/\nb" keeps its slash as "a/b", and any remaining breaks become
			// spaces.
			s = s.Replace("\r\n", "\n");
			s = s_rx_bindestrich_nl_uppercase.Replace(s, new MatchEvaluator((Match m) => "-" + m.Value.Substring(2)));
			s = s_rx_bindestrich_nl.Replace(s, new MatchEvaluator((Match m) => String.Empty));
			s = s_rx_schrägstrich_nl.Replace(s, new MatchEvaluator((Match m) => m.Value.Substring(0, 1)));
			s = s.Replace('\n', ' '); // alle Zeilenumbrüche jetzt löschen.			
			return s;
		}

		static Regex s_rx_bindestrich_nl_uppercase = new Regex(@"-\n\p{Lu}");
		static Regex s_rx_bindestrich_nl = new Regex(@"-\n");
		static Regex s_rx_schrägstrich_nl = new Regex(@"/\n");

		public static int GetMaxLineLength(this string s)
		{
			if(String.IsNullOrEmpty(s)) return 0;
			// Only '\n' splits lines, so a '\r' counts as a character. "ab\ncde" gives 3.
			int maxLineLength = s.Split(new[] { '\n' }).Select(_z => _z.Length).Max();
			return maxLineLength;
		}

		public static int GetOccurenceCount(this string s, string pattern)
		{
			if(s==null || pattern==null) return 0;
			int pos = 0;
			int cnt = 0;
			// The search resumes one character after each hit, so overlapping matches count: "aaa"
			// with "aa" gives 2.
			while(true) {
				pos = s.IndexOf(pattern, pos);
				if(pos<0 || pos>=s.Length) break;
				pos++;
				cnt++;
			}
			return cnt;
		}

		public static string FilterExcluding(this string s, params char[] exclude)
		{
			return new string(s.Where(_c => !exclude.Contains(_c)).ToArray());
		}
		public static string FilterIncluding(this string s, char[] include)
		{
			return new string(s.Where(_c => include.Contains(_c)).ToArray());
		}

		public static bool CouldContainDiacritics(this string s)
		{
			for(int i=0; i<s.Length; i++) {
				int c = s[i];
				// The check is true as soon as any character's code falls in the range above 0xBF
				// up to 0x29D.
				if(c>0xbf && c<=0x29d) return true;
			}
			return false;
		}

        /// <summary>
        /// Mit "umlauteExpandieren" wird z.B. "ß" durch "ss" ersetzt, "ü" durch "ue" usw.
        /// Dann wird es jedoch schwierig "TrennenSie" (mit und ohne Bindestrich) in "Trennen" zu finden.
        /// </summary>
        public static string ReplaceDiacritics(this string s, bool umlauteExpandieren)
        {
            // FormD decomposition splits accented letters into a base letter plus combining marks.
            // The marks are then dropped because they are non-spacing. 'ß' does not decompose,
            // which is why it is handled separately.
            var normalizedString = s.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                char c = normalizedString[i];
                if (umlauteExpandieren && c == 'ß')
                {
                    stringBuilder.Append("ss");
                    continue;
                }
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
                // The base letter has already been appended before its diaeresis, so the 'e'
                // follows it: "Müller" becomes "Mueller". The 'E' is uppercase only if both
                // neighbours are uppercase, so "ÜBER" gives "UEBER" but "Über" gives "Ueber".
                if (umlauteExpandieren && c == '\u0308')
                {
                    bool ffg = (i > 0) && Char.IsUpper(normalizedString[i - 1]);
                    bool needsUpper = (i < normalizedString.Length - 1) && Char.IsUpper(normalizedString[i + 1]);
                    stringBuilder.Append(needsUpper && ffg ? 'E' : 'e');
                }
            }
            var retVal = stringBuilder.ToString();
            return retVal;
        }

        static Regex s_rx_notAlphanumeric = new Regex(@"[^a-zA-Z0-9]");

        public static string KeepOnlyAlphanumerics(this string s)
        {
            // Only ASCII letters and digits survive, so accented letters are removed as well:
            // "Café 1" gives "Caf1".
            var ret = s_rx_notAlphanumeric.Replace(s, new MatchEvaluator((Match m) => (String.Empty)));
            return ret;
        }

        /// <summary>
        /// In der Mitte wird "…" eingfügt. Alles bleibt gleich lang zusammen.
        /// https://stackoverflow.com/questions/5430537/is-this-truncation-to-middle-logic-sound-simple-wpf-string-display-values
        /// </summary>
        public static string Abkuerzen(this string text, int len)
        {
            if (text == null) return null;
            if (text.Length <= len || len < 6)
            {
                return text;
            }
            // Each side keeps len/2 - 1 characters around the ellipsis. For len 10 that is 4 + 1 +
            // 4 = 9 characters. Lengths below 6 are returned untouched.
            var subLength = len / 2 - 1;
            return text.Substring(0, subLength) + "…" + text.Substring(text.Length - subLength);
        }

		/// <summary>
		/// This returns the index of the last character of the shared prefix. "abc" against "abd"
		/// gives 1, a first-character mismatch gives -1, and "abc" against "ab" gives 1. Equal
		/// strings finish the loop and return text.Length, for example 3 for "abc".
		/// </summary>
		public static int GetLastCommonCharPos(this string text, string other)
		{
            // => Überschreibungs-Index im String
            for (int i = 0; i < Math.Max(text.Length, other.Length); i++)
            {
                int k = i;
                if (k >= text.Length || k >= other.Length)
                {
                    return k - 1; 
                }
                if (text[k] != other[k])
                {
                    return k - 1;
                }
            }
            return text.Length;
        }

		/// <summary>
		/// This walks both strings from the end and returns the index in text where the shared
		/// suffix starts. "xabc" against "yabc" gives 1, and "bc" against "abc" gives 0. Equal
		/// strings finish the loop and return -1.
		/// </summary>
		public static int GetFirstCommonCharPos(this string text, string other)
		{
			// => Überschreibungs-Index im String
			for (int i = 0; i < Math.Max(text.Length, other.Length); i++)
			{
				int k = text.Length - 1 - i;
				int j = other.Length - 1 - (i);
				if (k >= text.Length || k < 0  || j >= other.Length || j<0)
				{
					return k + 1;
				}
				if (text[k] != other[j])
				{
					return k + 1;
				}
			}
			return -1;
		}

		public enum CapitalizeOptions
		{
			First,
			All
		};
		public static string Capitalize(this string text, CapitalizeOptions options= CapitalizeOptions.First)
		{
			if (String.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder sb = new StringBuilder(text.Length);
			int wordIndex = 0;
			// Splitting on single spaces keeps empty entries, so runs of spaces are rebuilt
			// exactly. With CapitalizeOptions.First, "  foo bar" gives "  Foo bar".
			foreach (string word in text.Split(new[] { ' ' }))
			{
				if (wordIndex++ > 0)
				{
					sb.Append(" ");
				}
				var s = word;
				if (s.Length > 0)
				{
					// Only the separating spaces have been appended while all earlier words are
					// empty, so after leading spaces the first word still counts as first.
					if ((options == CapitalizeOptions.All) || sb.Length == wordIndex - 1)
					{
						if (!char.IsUpper(s[0]))
						{
							// Only the first letter is changed, using the current culture, and the
							// rest of the word is kept as is.
							var f = char.ToUpper(s[0], CultureInfo.CurrentCulture);
							s = (s.Length == 1) ? f.ToString() : (f + s.Substring(1));
						}
					}
				}
				sb.Append(s);
			}
			return sb.ToString();
		}

		public static string ToSha256(this string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}
			byte[] hash;
			using (SHA256 sha256 = SHA256.Create())
			{
				// The hash is taken over the UTF-8 bytes, and each byte becomes two lowercase hex
				// digits, giving 64 characters.
				hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));
			}
			StringBuilder sb = new StringBuilder(hash.Length * 2);

			foreach (byte b in hash)
			{
				sb.Append($"{b:x2}");
			}
			return sb.ToString();
		}

		public static string ToSha1(this string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}
			byte[] hash;
			using (SHA1 sha1 = SHA1.Create())
			{
				// This is the same encoding as ToSha256, giving 40 hex characters.
				hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
			}
			StringBuilder sb = new StringBuilder(hash.Length * 2);

			foreach (byte b in hash)
			{
				sb.Append($"{b:x2}");
			}
			return sb.ToString();
		}
	}
}
