/*
 * Picks an access-key character for a new menu caption. It collects the character after the first
 * '&' in each existing caption, then marks the first character of the new caption whose code is at
 * most 128 and that is not yet taken, by inserting '&' before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Strings
{
    public static class MenueStringHelper
    {
        public static string GetMenueString(System.Collections.IEnumerable vorhandeneEinträge, string sNeuerEintrag)
        {
            // allen verwendeten Buchstaben die bereits als Tastenkombination vorkommen
            var verwendeteBuchstaben = new List<char>();
            foreach (var i in vorhandeneEinträge)
            {
                var s = i.ToString();
                if (!string.IsNullOrEmpty(s))
                {
                    var io = s.IndexOf('&');
                    // An '&' at the very end has no following character and is ignored.
                    if (io >= 0 && io != s.Length - 1)
                    {
                        verwendeteBuchstaben.Add(s[io + 1]);
                    }
                }
            }

            // für jeden Buchstaben im neuen Menüeintrag prüfen
            for (int n = 0; n < sNeuerEintrag.Length; ++n)
            {
                char c = sNeuerEintrag[n];
                // The check is case-sensitive, so a taken 'F' does not block 'f'. With "&File"
                // present, "Format" becomes "F&ormat". If every character is taken or above 128,
                // the caption is returned unmarked.
                if (c <= 128 && !verwendeteBuchstaben.Contains(c))
                {
                    if (n == 0)
                    {
                        return "&" + sNeuerEintrag;
                    }
                    return sNeuerEintrag.Substring(0, n) + "&" + sNeuerEintrag.Substring(n);
                }
            }
            return sNeuerEintrag;
        }
    }
}
