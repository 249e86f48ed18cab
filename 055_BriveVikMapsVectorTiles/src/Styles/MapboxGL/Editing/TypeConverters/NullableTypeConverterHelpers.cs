/*
 * Helpers for type converters whose text holds a main value followed by named extras written as
 * word pairs such as "width 2". ConvertFromHelperExtra removes those pairs, converts the rest with
 * the inner converter, then applies each extra through the setter at the same index as its name.
 * ConvertToInner reverses this: each getter returns a text and a value, and the texts are appended
 * after the inner converter's output. The name list and the setter or getter list must be in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing.TypeConverters
{
    public static class NullableTypeConverterHelpers
    {
        /// <summary>
        /// Non-string input skips all text handling and is passed straight to innerConvert and cast
        /// to T.
        /// </summary>
        public static T ConvertFromHelperExtra<T>(object value, IList<string> getExtraNames, Func<object, object> innerConvert, IList<Func<T, System.Globalization.CultureInfo, string, T>> setExtraValues, System.Globalization.CultureInfo culture)
            where T : class
        {
            var texts = new Dictionary<string, string>();
            if (value is string stringValue)
            {
                // Empty or blank text means a null value.
                if (string.IsNullOrWhiteSpace(stringValue))
                {
                    return null;
                }

                // Splitting on single spaces turns repeated spaces into empty words, which count
                // toward the word total below.
                var words = stringValue.Trim().Split(' ').ToList();
                foreach (string getExtraName in getExtraNames)
                {
                    // Only a whole word matches a name. A name with no word after it is dropped.
                    if (words.Contains(getExtraName))
                    {
                        // For "red width 2" with name "width": words [red, width, 2], the value
                        // "2" is stored, both words are removed, leaving [red]; only a name's
                        // first occurrence is taken.
                        int extraTextIndex = words.IndexOf(getExtraName) + 1;
                        if (extraTextIndex >= words.Count)
                        {
                            words.RemoveAt(extraTextIndex - 1);
                            continue;
                        }
                        texts[getExtraName] = words[extraTextIndex];
                        words.RemoveAt(extraTextIndex);
                        words.RemoveAt(extraTextIndex - 1);
                    }
                }

                string actualText = "";
                // Leftover word counts other than 0, 1 or 3 leave the text empty; "(1, 2, 3)"
                // gives three words joined as "(1,2,3)".
                switch (words.Count)
                {
                    case 0:
                        actualText = "";
                        break;
                    case 1:
                        // A lone "null", in any letter case, returns null even when extras were
                        // found.
                        if (words[0].ToLower().Trim() == "null")
                        {
                            return null;
                        }
                        else
                        {
                            actualText = words[0];
                        }
                        break;
                    case 3:
                        actualText = string.Join("", words);
                        break;
                }

                // Outer parentheses are stripped from both ends, so "(1,2,3)" reaches the inner
                // converter as "1,2,3".
                var retVal1 = innerConvert(actualText.Trim('(', ')'));
                // If the inner result is not a T, retVal is null and that null is what the setters
                // receive.
                var retVal = retVal1 as T;
                // Extras are applied in dictionary order, each setter getting the result of the
                // one before.
                foreach (var text in texts)
                {
                    int index = getExtraNames.IndexOf(text.Key);
                    retVal = setExtraValues[index](retVal, culture, texts[text.Key]);
                }
                return retVal;
            }


            return (T)innerConvert(value);
        }

        /// <summary>
        /// With a null value no getters run, and the result is just the inner converter's output
        /// for null.
        /// </summary>
        public static object ConvertToInner<T>(T value, Func<object, object> innerConverter, IList<Func<T, System.Globalization.CultureInfo, (string text, T type)>> getExtraValues, IList<string> getExtraNames, System.Globalization.CultureInfo culture)
        {
            string extraTextRets = "";

            if (value != null)
            {
                for (int i = 0; i < getExtraNames.Count; i++)
                {
                    // The value returned by each getter replaces value, so the next getter and the
                    // inner converter see the adjusted one.
                    var (text, valueTmp) = getExtraValues[i](value, culture);
                    value = valueTmp;
                    if (!String.IsNullOrWhiteSpace(text))
                    {
                        // A getter returning text "2" for name "width" appends " width 2"; blank
                        // texts add nothing.
                        extraTextRets += " " + getExtraNames[i] + " " + text;
                    }
                }
            }

            var retVal1 = innerConverter(value);
            var ret = retVal1 + extraTextRets;
            return ret;
        }
        /// <summary>
        /// Rebuilds the color from its red, green and blue parts only, dropping the alpha channel.
        /// </summary>
        public static Drawing.Color RemoveAlpha(this Drawing.Color color)
        {
            //Für ColorEditor, damit Color.FromArfb in HexColor das korrekte Color#RRGGBB generiert
            return Drawing.Color.FromArgb(color.R, color.G, color.B);
        }

        /// <summary>
        /// Only color and width carry over to the new pen; any other pen setting is not copied.
        /// </summary>
        public static Drawing.Pen RemoveAlpha(this Drawing.Pen pen)
        {
            return new Drawing.Pen(pen.Color.RemoveAlpha(), pen.Width);
        }
    }
}
