/*
 * Groups the display, data, filter, search and legend settings of one layer entry. The constructor
 * fills each nested object and list, so callers can add to them at once.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class LayerInfo
    {
        public LayerInfo()
        {
            Mode = LayerInfoMode.None;
            Visible = true;
            Legends = new List<Legend>();
            DisplayRanges = new List<DisplayRange>();
            DataInfo = new DataInfo();
            FilterInfo = new FilterInfo();
            SearchInfo = new SearchInfo();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public LayerInfoMode Mode { get; set; }

        [DataMember]
        public DataInfo DataInfo { get; set; }

        [DataMember]
        public FilterInfo FilterInfo { get; set; }

        [DataMember]
        public SearchInfo SearchInfo { get; set; }

        [DataMember]
        public List<Legend> Legends { get; set; }

        [DataMember]
        public List<DisplayRange> DisplayRanges { get; set; }

        /// <summary>
        /// Visible has no DataMember attribute, so DataContractSerializer skips it; it defaults to
        /// true only through the constructor.
        /// </summary>
        public bool Visible { get; set; }
    }
}
