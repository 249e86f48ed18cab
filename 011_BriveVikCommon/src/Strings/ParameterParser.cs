using System;
using System.Collections.Generic;
using BriveVik.Common.Properties;

namespace BriveVik.Common.Strings
{
    public static class ParameterParser
    {
        private static bool Contains(char[] array, char c)
        {
            return Array.Exists(array, (_c) => { return _c==c; });
        }

        private static char Closing(char open)
        {
            switch (open)
            {
                case '(': return ')';
                case '[': return ']';
                case '{': return '}';
                case '<': return '>';
                default: return open;
            }
        }


        /// <summary>
        /// Zerschneidet Zeichenketten in Einzelteile.
        /// Berücksichtigt verschachtelte Klammern und Anführungszeichen.
        /// </summary>
        /// <param name="s">Zeichenkette, die zu zerschneiden ist.</param>
        /// <param name="separator">Trennzeichen/Zeichensatz, nach dem geschnittten wird.</param>
        /// <param name="quotes">Klammerzeichen/Anführungszeichen, die am Anfang und am Ende gepaart auftreten können.</param>
        /// <returns>Einzelteile als Array. Wenn nicht geschnittten werden kann, wird ein Array der Größe 1 mit dem Eingabeparameter als Inhalt zurückgegeben.</returns>
        public static string[] Parse(string s, char[] separator, char[] quotes)
        {
            var splitter = new List<int>();

            var openQuotes = new Stack<char>();

            int index = 0;

            var parameters = new List<string>();

            for (int i = 0; i < s.Length; ++i)
            {
                char c = s[i];

                // Separators split only at depth zero, so separators inside quotes stay part of
                // the value.
                if (openQuotes.Count == 0)
                {
                    if (Contains(separator, c))
                    {
                        string val = s.Substring(index, i - index);
                        parameters.Add(val);

                        index = i + 1;
                    }
                }

                if (Contains(quotes, c))
                {
                    // A quote character closes a level only when it is the closing counterpart of
                    // the innermost open one (the matching bracket, or the same quote character).
                    // Any other quote character opens a new level.
                    if (openQuotes.Count == 0 || Closing(openQuotes.Peek()) != c)
                    {
                        openQuotes.Push(c);
                    }
                    else
                    {
                        openQuotes.Pop();
                    }
                }
            }
            // Unbalanced quotes are rejected with ArgumentException instead of returning partial
            // results.
            if (openQuotes.Count > 0)
            {
                throw new ArgumentException(string.Format(Resources.InvalidParameter, s));
            }

            // A trailing separator yields a final empty part: "a,b," gives ["a","b",""]. Empty
            // input gives one empty string. Quote characters remain in the parts.
            string lastVal = index < s.Length ? s.Substring(index) : String.Empty;
            parameters.Add(lastVal);


            return parameters.ToArray();
        }
    }
}
