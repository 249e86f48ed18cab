using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Helferklasse zum JSON-Schreiben.
    /// </summary>
    public static class JsonWriterHelper
    {
        /// <summary>
        /// Formatiert einen String für diesen, falls es vom Wert von serializer definiert wird.
        /// </summary>
        /// <param name="s">Die zu formattierende Zeichenfogle</param>
        /// <param name="serializer">Der Serializer, von dem die Formattierungsinformationen stammen.</param>
        public static string FormatForJson(string s, JsonSerializer serializer)
        {
            // Only a DefaultContractResolver carries a NamingStrategy; any other resolver leaves
            // names unchanged.
            var resolver = serializer.ContractResolver as DefaultContractResolver;
            var strategy = resolver?.NamingStrategy;
            // With CamelCaseNamingStrategy, "LineWidth" becomes "lineWidth"; false means an
            // explicit name is not assumed.
            return strategy != null ? strategy.GetPropertyName(s, false) : s;
        }
    }
}
