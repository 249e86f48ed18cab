using System;
using Newtonsoft.Json;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Basisklasse für JSON-Converter, die nur beim Schreiben aktiv sind.
    /// </summary>
    public abstract class WriteOnlyJsonConverter : JsonConverter
    {
        public sealed override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public sealed override bool CanRead => false;
    }
}
