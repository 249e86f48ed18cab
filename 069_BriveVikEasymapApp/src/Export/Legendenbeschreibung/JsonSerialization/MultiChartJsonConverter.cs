/*
 * Writes one-dimensional charts as JSON objects built from their properties. Pens, brushes,
 * colours and fonts are left out, and a "chartType" property holding the runtime class name is
 * placed first.
 */
using System;
using BriveVik.Charts;
using BriveVik.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Converter für MultiCharts
    /// </summary>
    internal class MultiChartJsonConverter : WriteOnlyJsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            JObject jo =
                JsonByXmlSerialization.ToJsonObjectByTypeDescription(value, serializer, PropertyFilter);
            // AddFirst puts the class name ahead of all the properties collected above.
            jo.AddFirst(new JProperty("chartType", new JValue(value.GetType().Name)));
            jo?.WriteTo(writer);
        }

        private static bool PropertyFilter(System.ComponentModel.PropertyDescriptor pd)
        {
            // Properties whose type is or derives from Pen, Brush, Color or Font are excluded; all
            // others are kept.
            if (typeof(Pen).IsAssignableFrom(pd.PropertyType)
                || typeof(Brush).IsAssignableFrom(pd.PropertyType)
                || typeof(Color).IsAssignableFrom(pd.PropertyType)
                || typeof(Font).IsAssignableFrom(pd.PropertyType))
                return false;
            return true;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(BaseOneDimChart).IsAssignableFrom(objectType);
        }
    }
}
