/*
 * Turns a SampleValueCollection into one line of property-grid text and parses such text back.
 * Entries are joined by the delimiter and a space. Each entry shows its value, written by the
 * collection's ValuesConverter or ToString, and/or its label in double quotes, as DisplayMode
 * selects. Parsing reuses the converter remembered from this instance's last ConvertTo, so text
 * can only be turned back into values after a collection has been shown. The read-only subclasses
 * switch parsing off, and one of them shows labels only.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    public class SampleValueCollectionTypeConverter : TypeConverter
        {
        /// <summary>
        /// These are flags: Values | Labels shows both parts of each entry.
        /// </summary>
        [Flags]
        public enum DisplayModes
            {
            Values = 1,
            Labels = 2
            }

        public DisplayModes DisplayMode { get; set; } = DisplayModes.Values;

        /// <summary>
        /// Stays ';' when the UI culture's list separator cannot be read, for example when it is
        /// empty.
        /// </summary>
        public char EntriesDelimiter = ';';
        /// <summary>
        /// Set by ConvertTo and read by ConvertFrom, tying parsing to the last collection this
        /// instance displayed.
        /// </summary>
        TypeConverter _lastTypeConverter;

        public SampleValueCollectionTypeConverter()
            {
            // Versuche den Trenner aus der Kultur zu lesen
            try
                {
                EntriesDelimiter = Thread.CurrentThread.CurrentUICulture.TextInfo.ListSeparator[0];
                }
            catch { }


            }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
            return destinationType == typeof(string);
            }

        /// <summary>
        /// Example: values 1 and 2 with labels a and b, both display flags and delimiter ';' give:
        /// 1 "a"; 2 "b". With Values only, the result is 1; 2.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
            var svc = value as SampleValueCollection;
            if (svc == null || destinationType != typeof(string))
                return null;

            _lastTypeConverter = svc.ValuesConverter;
            StringBuilder sb=new StringBuilder();
            foreach(var _svd in svc)
                {
                if (sb.Length > 0)
                    sb.Append($"{this.EntriesDelimiter} ");
                var _converterValue = svc.ValuesConverter != null ? svc.ValuesConverter.ConvertToString(_svd.Value) : _svd.Value?.ToString();
                bool _valueShown = false;
                if ((DisplayMode & DisplayModes.Values) == DisplayModes.Values)
                    {
                    sb.Append(_converterValue);
                    _valueShown = true;
                    }
                if ((DisplayMode & DisplayModes.Labels) == DisplayModes.Labels)
                    {
                    if (_valueShown)
                        sb.Append(" ");
                    sb.Append("\"" + _svd.Label + "\"");
                    }
                }
            return sb.ToString();
            }

        /// <summary>
        /// Text that lacks values could not be parsed back, so parsing is offered only when values
        /// are shown.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
            // die Textbox soll im Allgemeinen read-only bleiben, aber wenn sie doch
            // eingegeben wurde, wird versucht, sie zu konvertieren
            return sourceType == typeof(string) && ((this.DisplayMode & DisplayModes.Values) == DisplayModes.Values);
            }
        /// <summary>
        /// Parses the text into a collection and returns it.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
            // Null input gives an empty collection. Without a remembered converter, FromString
            // returns null for every entry, so the result is empty as well.
            string s = value as string;
            if (s == null)
                return new SampleValueCollection();

            SampleValueCollection svc = new SampleValueCollection();
            svc.ValuesConverter = _lastTypeConverter;
            // Splitting leaves the space that ConvertTo wrote after each delimiter; FromString
            // trims it away.
            string[] _sa = s.Split(this.EntriesDelimiter);
            foreach (string _s in _sa)
                {
                var _sampleValueDefinition = this.FromString(_s, _lastTypeConverter);
                if (_sampleValueDefinition != null)
                    {
                    svc.Add(_sampleValueDefinition);
                    }
                }
            return svc;
            }
        /// <summary>
        /// Without a converter, the text itself is returned as the value.
        /// </summary>
        IConvertible ToValue(string s, TypeConverter valuesConverter)
            {
            if (valuesConverter != null)
                {
                return valuesConverter.ConvertFromString(s) as IConvertible;
                }
            return s;
            }
        /// <summary>
        /// Example: 2 "b" has its last space-quote pair at index 1, so the value text is "2" and
        /// the label is b, taken between that pair and the closing quote. Text that does not end in
        /// a quote, or has no space-quote after the first character, is parsed whole as the value.
        /// A parse result that is not IConvertible leaves Value null.
        /// </summary>
        SampleValueDefinition FromString(string s, TypeConverter valuesConverter)
            {
            if (s == null || valuesConverter == null)
                return null;
            s = s.Trim();
            SampleValueDefinition svd = new SampleValueDefinition();
            // The length guard keeps the start index Length - 2 from going below zero for texts of
            // one character or none.
            int lastIndexOfSpaceQuote = s.Length > 1 ? s.LastIndexOf(" \"", s.Length - 2) : -1;
            if (!s.EndsWith("\"") || lastIndexOfSpaceQuote < 1)
                {
                svd.Value = valuesConverter.ConvertFromString(s) as IConvertible;
                return svd;
                }
            string firstPart = s.Substring(0, lastIndexOfSpaceQuote);
            string secondPart = s.Substring(lastIndexOfSpaceQuote + 2, s.Length - lastIndexOfSpaceQuote - 3);
            svd.Value = valuesConverter.ConvertFromString(firstPart) as IConvertible;
            svd.Label = secondPart;
            return svd;
            }
        }

    /// <summary>
    /// Shows values only and never parses text back.
    /// </summary>
    public class SampleValueCollectionReadOnlyTypeConverter : SampleValueCollectionTypeConverter
        {
        public SampleValueCollectionReadOnlyTypeConverter()
            {
            this.DisplayMode = DisplayModes.Values;
            }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
            return false;
            }
        }

    /// <summary>
    /// Shows labels only; parsing stays off, as in its base class.
    /// </summary>
    public class SampleValueCollectionReadOnlyLabelsOnlyTypeConverter : SampleValueCollectionReadOnlyTypeConverter
        {
        public SampleValueCollectionReadOnlyLabelsOnlyTypeConverter()
            {
            this.DisplayMode = DisplayModes.Labels;
            }
        }
    }
