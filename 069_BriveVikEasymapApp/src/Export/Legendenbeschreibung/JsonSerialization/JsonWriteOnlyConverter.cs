using System;
using Newtonsoft.Json;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Basisklasse für JSON-Converter, die nur beim Schreiben aktiv sind.
    /// </summary>
    public abstract class JsonWriteOnlyConverter<T> : JsonConverter<T>
    {
        /// <summary>
        /// Writing only; CanRead false keeps Json.NET from ever calling this.
        /// </summary>
        public sealed override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public sealed override bool CanRead => false;
    }
}
