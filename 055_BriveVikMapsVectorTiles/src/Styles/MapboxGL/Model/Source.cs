/*
 * Holds one source's type, attribution text and URL as plain strings.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    public class Source
    {
        public string Type { get; set; }
        public string Attribution { get; set; }
        public string Url { get; set; }
    }
}
