/*
 * A plain Layer subclass that only sets Type to "TileLayer" and keeps the Optional category.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class TileLayer : Layer
    {
        public new const string TypeName = "TileLayer";

        public TileLayer()
        {
            Category = LayerCategory.Optional;
            Type = TypeName;
        }
    }
}
