/*
 * Settable data for one provider setting: a key, zoom bounds, and a description with localized
 * variants.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    using System.Collections.Generic;

    public class StreetMapProviderTypeModel
    {
        public string Key { get; set; }

        public string Description { get; set; }

        public float MaxZoom { get; set; }

        public float MinZoom { get; set; }

        public Dictionary<string, string> DescriptionLocalized { get; set; }

        /// <summary>
        /// HTTP and HTTPS each have their own URL.
        /// </summary>
        public string UrlHttp { get; set; }

        public string UrlHttps { get; set; }
    }
}
