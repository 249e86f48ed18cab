using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Aggregation.Layer.SpecialStyles
{
    /// <summary>
    /// Symbol style of the point-based district layers: each symbol is drawn with the brush of
    /// the district its point belongs to.
    /// </summary>
    public class MultipointLayerStyle : BasicPunctiformStyle
    {
        /// <summary>
        /// The brush a symbol is drawn with for the given district brush; without a district
        /// brush the style's own brush is used.
        /// </summary>
        public Brush Prepare(Brush districtBrush)
        {
            return districtBrush ?? Brush;
        }
    }
}
