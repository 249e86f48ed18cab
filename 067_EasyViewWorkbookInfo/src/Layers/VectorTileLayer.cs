/*
 * A Layer subclass whose constructor moves the category to MapLayer and sets Type to
 * "VectorTileLayer".
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class VectorTileLayer : Layer
    {
        public new const string TypeName = "VectorTileLayer";

        public VectorTileLayer()
        {
            Category = LayerCategory.MapLayer;
            Type = TypeName;
        }
    }
}
