/*
 * A Layer subclass for markers that adds clustering and analysis-symbol flags; it keeps the
 * Optional category and sets Type to "MarkerLayer".
 */
using System;
using System.Web;
using System.Runtime.Serialization;
namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class MarkerLayer : Layer
    {
        public new const string TypeName = "MarkerLayer";

        public MarkerLayer()
        {
            Category = LayerCategory.Optional;
            Type = TypeName;
        }

        [DataMember]
        public bool Clustering { get; set; }

        [DataMember]
        public bool UseAnalysisSymbol { get; set; }
    }
}
