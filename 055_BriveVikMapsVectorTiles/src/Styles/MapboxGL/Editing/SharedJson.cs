/*
 * Holds one mutable JObject under its Shared property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    #region SharedJson

    public class SharedJson
    {
        public JObject Shared { get; set; }
    }

    #endregion

}
