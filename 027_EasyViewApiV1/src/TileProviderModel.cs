/*
 * Describes a tile provider by key, description, TileProviderType and a settings string whose
 * format is not interpreted here.
 */
using System;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class TileProviderModel
    {
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public TileProviderType Type { get; set; }
        [DataMember]
        public string Settings { get; set; }
    }
}
