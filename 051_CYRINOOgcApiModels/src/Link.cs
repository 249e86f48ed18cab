using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models
{
    /// <summary>
    /// An OGC API link (href, rel, type, hreflang, title, length). Rel and Type are compared as exact
    /// strings, see RelTypes and MediaTypes.
    /// </summary>
    public class Link
    {
        public string Href { get; set; }
        public string Rel { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Type { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Hreflang { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Title { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public long? Length { get; set; }
    }
}
