/*
 * Holds one expanded tag value together with the TypeConverter used to render it as text, plus an
 * error flag. ToString decides the text in fixed order: an error or missing pair gives the
 * resource error text, a null value gives null, and an ObjectList aggregation goes through the
 * disaggregator converter. Otherwise the text comes from the stored converter, or from plain
 * ToString() when no converter is stored.
 */
using BriveVik.Data.Aggregation;

namespace BriveVik.Data.Matching.Tags
{
    public class TagValuePair
    {
        public TagValuePair()
        {
        }

        public TagValuePair(Tag tag, object value, System.ComponentModel.TypeConverter defaultConverter)
        {
            Tag = tag;
            Value = value;
            DefaultConverter = defaultConverter;
        }

        public TagValuePair(Tag tag, object value)
        {
            Tag = tag;
            Value = value;
            // The converter is chosen from the value's runtime type; a null value leaves it null.
            DefaultConverter = value == null ? null : System.ComponentModel.TypeDescriptor.GetConverter(value);
        }

        public Tag Tag { get; set; }
        public object Value { get; set; }
        public System.ComponentModel.TypeConverter DefaultConverter { get; set; }
        public bool InError { get; set; }

        public static string ToString(TagValuePair tvp)
        {
            if (tvp == null || tvp.InError)
            {
                return Tags_Resources.TagValuePair_Error;
            }
            else if (tvp.Value == null)
            {
                return null;
            }
            else if (tvp.Tag.AggregationMode.GetValueOrDefault() == AggregationMode.ObjectList)
            {
                return new TaggedStringArrayDisaggregatorConverter(tvp.DefaultConverter).ConvertToString(tvp.Value);
            }
            else if (tvp.DefaultConverter == null)
            {
                return tvp.Value.ToString();
            }
            else
            {
                return tvp.DefaultConverter.ConvertToString(tvp.Value);
            }
        }

        /// <summary>
        /// The value is null, so DefaultConverter is null as well.
        /// </summary>
        public static TagValuePair CreateErrorResult(Tag t)
        {
            var result = new TagValuePair(t, null);
            result.InError = true;
            return result;
        }
    }
}
