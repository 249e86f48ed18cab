/*
 * Writes a PropertyBag as a flat JSON object of string values, with keys formatted by the
 * serializer's naming strategy. WriteProperties can also add the same pairs into an existing
 * object.
 */
using System.Collections.Generic;
using BriveVik.Common.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    public class PropertyBagJsonConverter : JsonWriteOnlyConverter<PropertyBag>
    {
        public override void WriteJson(JsonWriter writer, PropertyBag value, JsonSerializer serializer)
        {
            if (value == null)
                return;
            var jsObj = new JObject();
            WriteProperties(jsObj, value, serializer);
            jsObj.WriteTo(writer);
        }

        public static void WriteProperties(JObject objCurrent, PropertyBag value, JsonSerializer serializer)
        {
            // Die Eigenschaften und das damit verbundene Objekt werden einfach inline jeweils in den Objekten geschrieben.
            foreach (KeyValuePair<string, string> kv in value)
            {
                // Keys that collide after formatting, such as "Name" and "name" under camel case,
                // make the add throw.
                string key = JsonWriterHelper.FormatForJson(kv.Key, serializer);
                objCurrent.Add(new JProperty(key, new JValue(kv.Value)));
            }
        }
    }
}
