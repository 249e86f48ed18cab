/*
 * Request data for an open access link: a lifetime choice, embed and WMS flags and content, plus a
 * separate on/off model. Explicit member names fix the serialized names even if the properties are
 * renamed.
 */
using System.Runtime.Serialization;
namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class OpenAccessLinkModel
    {
        [DataMember(Name="Lifetime")]
        public WorkbookAccessTokenLifetime Lifetime { get; set; }

        [DataMember(Name = "Embed")]
        public bool Embed { get; set; }
        [DataMember(Name = "Wms")]
        public bool Wms { get; set; }
        [DataMember(Name = "Content")]
        public string Content { get; set; }


        /// <summary>
        /// Explicit numbers keep each member's value if members are reordered. An unset Lifetime is
        /// None, the value 0.
        /// </summary>
        public enum WorkbookAccessTokenLifetime
        {
            None=0,
            Week = 1,
            Month = 2,
            ThreeMonth = 3,
            Year = 4,
            Forever = 5
        }
    }
    [DataContract]
    public class EnableOpenAccessModel
    {
        [DataMember(Name = "Enabled")]
        public bool Enabled { get; set; }
    }
}
