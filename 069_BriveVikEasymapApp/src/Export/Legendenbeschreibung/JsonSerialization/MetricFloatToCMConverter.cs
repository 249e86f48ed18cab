/*
 * Writes MetricFloat values as JSON strings by passing them through a MetricFloatConverter fixed
 * to centimetres, always with the invariant culture, so the output does not depend on the system's
 * regional settings.
 */
using System;
using System.Globalization;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.TypeConverter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Der Converter wandelt MetricFloat in einen String, der die Nummer als cm unformattiert enthält. 
    /// </summary>
    public sealed class MetricFloatToCMConverter : WriteOnlyJsonConverter
    {
        private readonly MetricFloatConverter _converterCM =
            new MetricFloatConverter(MetricUnit.Cm);

        private static readonly CultureInfo _culture = CultureInfo.InvariantCulture;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string s = (string)_converterCM.ConvertTo(null, _culture, value, typeof(string));
            // When the conversion yields null or an empty string, nothing at all is written for
            // the value.
            if (!string.IsNullOrEmpty(s))
            {
                JToken jt = JToken.FromObject(s);
                jt.WriteTo(writer);
            }
        }

        public override bool CanConvert(Type objectType)
        {
            bool toRet = objectType.IsAssignableFrom(typeof(MetricFloat));
            return toRet;
        }
    }
}
