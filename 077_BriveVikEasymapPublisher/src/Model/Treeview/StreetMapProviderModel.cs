/*
 * Settable data describing one street map provider: key, caption, numeric type and its settings.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    using System.Collections.Generic;
    using Interfaces;

    public class StreetMapProviderModel : IStreetMapProvider
    {
        public string Key
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public int Type
        {
            get;
            set;
        }

        /// <summary>
        /// Maps string keys to per-entry zoom limits, descriptions and URLs.
        /// </summary>
        public Dictionary<string, StreetMapProviderTypeModel> Settings { get; set; }
    }
}
