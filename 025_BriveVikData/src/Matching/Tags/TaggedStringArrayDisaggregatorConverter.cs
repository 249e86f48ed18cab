/*
 * Converts an array into one string in which each element, passed through the inner converter if
 * there is one, is joined with a control-character delimiter and wrapped in start and end markers.
 * Non-array values are converted directly, with no markers. ExpandDisaggregatedString later turns
 * every line that holds such marked segments into one line per element index, putting the nth
 * element of each segment into the line's surrounding text. TaggedStringBuilder calls it after
 * formatting whenever a tag uses the ObjectList mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Data.Matching.Tags
{
	/// <summary>
    /// Disaggregates (aggregation mode "enumerate") a set of values and applies the inner converter
    /// to each individual element from the set
	/// </summary>
	public class TaggedStringArrayDisaggregatorConverter : TypeConverter
	{
        /// <summary>
        /// Describes one marked segment of a line: StartIndex is at the start marker and EndIndex
        /// is just past the end marker. For example, start at 5 with the end marker at 30 gives
        /// EndIndex 46, InnerStart 23 (5 + 18), InnerEnd 30 and InnerLength 7.
        /// </summary>
        private class _Replacement
        {
            public int StartIndex;
            public int EndIndex;
            public string[] Values;

            public int InnerStart {
                get
                {
                    return StartIndex + LineLoopStart.Length;
                }
            }
            public int InnerEnd {
                get
                {
                    return EndIndex - LineLoopEnde.Length;
                }
            }
            public int InnerLength
            {
                get
                {
                    return InnerEnd - InnerStart;
                }
            }
        }


        /// <summary>
        /// May be null; elements then use ToString, with null becoming "".
        /// </summary>
        private TypeConverter m_innerConverter;

		/// <summary>
		/// Initializes an new instance of this class
		/// </summary>
        public TaggedStringArrayDisaggregatorConverter(TypeConverter innerConverter)
        {
            m_innerConverter = innerConverter;
        }

		/// <summary>
		/// Returns whether this converter can convert to the specified type (strings only).
		/// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

		/// <summary>
		/// Aggregates a value using the inner converter
		/// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // For {1, 2} this yields start marker + "1" + delimiter + "2" + end marker. An empty
            // array gives only the two markers.
            if (value is Array)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(LineLoopStart);
                bool bFirst = true;

                foreach (object o in ((Array)value))
                {
					if (!bFirst) 
						sb.Append(LineLoopDelimiter);
					
					bFirst = false;

					if (m_innerConverter == null)
						sb.Append(o?.ToString() ?? string.Empty);
					else
						sb.Append(m_innerConverter.ConvertToString(o));
                }

                sb.Append(LineLoopEnde);
                return sb.ToString();
            }

            if (m_innerConverter == null)
                return value?.ToString() ?? string.Empty;

            return m_innerConverter.ConvertToString(value);
        }

        /// <summary>
        /// ConvertTo and ExpandLine must see the same marker and delimiter values, or segments
        /// written earlier are no longer found.
        /// </summary>
        public static String LineLoopStart = "__LINE_LOOP_START^";
        public static String LineLoopEnde = "__LINE_LOOP_END^";
        public static Char LineLoopDelimiter = '\x0001';

        /// <summary>
        /// Text without a start marker is returned unchanged. Otherwise CRLF is normalised to LF,
        /// each line is expanded, and the results are joined with AppendLine, so the output ends
        /// with a newline.
        /// </summary>
        public static String ExpandDisaggregatedString(String s)
        {
            if (!s.Contains(LineLoopStart))
                return s;

            s = s.Replace("\r\n", "\n");

            String[] arrLines = s.Split('\n');

            StringBuilder sbAll = new StringBuilder();
            foreach (String line in arrLines)
            {
                IEnumerable<String> generatedLines = ExpandLine(line);
                foreach (String res in generatedLines)
                {
                    sbAll.AppendLine(res);
                }
                
            }

            return  sbAll.ToString();
        }

        private static IEnumerable<String> ExpandLine(String line)
        {
            List<_Replacement> repls = new List<_Replacement>();
            int nLineCnt = 0;
            int startIdx = 0;
            while (true)
            {
                // Both markers are searched from the same position, and the scan stops as soon as
                // either is missing. Split always returns at least one element, so any segment
                // found makes nLineCnt at least 1.
                int nStart = line.IndexOf(LineLoopStart, startIdx);
                int nEnd = line.IndexOf(LineLoopEnde, startIdx);

                if (nStart < 0 || nEnd < 0)
                    break;

                _Replacement _act = new _Replacement();
                _act.StartIndex = nStart;
                _act.EndIndex = nEnd + LineLoopEnde.Length;
                _act.Values = line.Substring(_act.InnerStart, _act.InnerLength).Split(LineLoopDelimiter);
                nLineCnt = Math.Max(nLineCnt, _act.Values.Length);

                repls.Add(_act);
                startIdx = nEnd + LineLoopEnde.Length;
            }
            // With no marked segment, the line is passed through unchanged.
            if (nLineCnt == 0)
            {
                if (startIdx == 0)
                    yield return line; //Keine Datenzeilen vorhanden
                yield break;
            }

            // Builds a format string in which literal text keeps its braces doubled and each
            // segment becomes {n}.
            StringBuilder sbFmt = new StringBuilder();
            for (int nRepl = 0; nRepl < repls.Count; nRepl++)
            {
                if (nRepl == 0)
                    sbFmt.Append(line.Substring(0, repls[nRepl].StartIndex).Replace("{", "{{").Replace("}", "}}"));
                else
                    sbFmt.Append(line.Substring(repls[nRepl-1].EndIndex, repls[nRepl].StartIndex - repls[nRepl-1].EndIndex).Replace("{", "{{").Replace("}", "}}"));
            
                // Braces in the surrounding text are doubled so string.Format keeps them literal.
                sbFmt.Append("{" + nRepl.ToString() + "}");
                
                if (nRepl == repls.Count - 1) //letzte
                    sbFmt.Append(line.Substring(repls[nRepl].EndIndex).Replace("{", "{{").Replace("}", "}}"));
            }

            String fmt = sbFmt.ToString();
            // Emits one line per element index and pads shorter segments with "". For "A: [x,y],
            // B: [z]" the format is "A: {0}, B: {1}", giving "A: x, B: z" and "A: y, B: ". A line
            // whose values are all blank is dropped, so a line with only an empty array vanishes.
            for (int nLine = 0; nLine < nLineCnt; nLine++)
            {
                String[] values = new String[repls.Count];
                bool bHasValue = false;
                for (int nRepl = 0; nRepl < repls.Count; nRepl++)
                {
                    values[nRepl] = nLine < repls[nRepl].Values.Length ? repls[nRepl].Values[nLine] : string.Empty;
                    bHasValue |= !String.IsNullOrWhiteSpace(values[nRepl]);
                }

                if (bHasValue)
                {
                    String result = String.Format(fmt, values);
                    yield return result;
                }
            }

        }
    }
}
