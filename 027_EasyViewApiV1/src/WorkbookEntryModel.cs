/*
 * Bundles a catalog entry with its workbook info, the tile and plugin providers it uses, and a
 * state string. The constructor starts both provider lists empty, so a new instance can be added
 * to without null checks.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class WorkbookEntryModel
    {
        public WorkbookEntryModel()
        {
            UsedTileProviders = new List<TileProviderModel>();
            // Plugin providers reuse TileProviderModel as their element type.
            UsedPluginProviders = new List<TileProviderModel>();
        }

        [DataMember]
        public CatalogEntryModel CatalogEntry { get; set; }
        [DataMember]
        public EasyView.WorkbookInfo.WorkbookInfo WorkbookInfo { get; set; }
        [DataMember]
        public List<TileProviderModel> UsedTileProviders { get; set; }
        [DataMember]
        public List<TileProviderModel> UsedPluginProviders { get; set; }
        [DataMember]
        public String WorkbookState { get; set; }
    }
}
