using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Special
{
    /// <summary>
    /// Arguments of <see cref="TextLayer"/>.GetDefaultPlacements: the feature to label, the textual
    /// style in use, the styling context and the extent the labels should lie in (the visible area
    /// while drawing, else the extent of the layer).
    /// </summary>
    public class RequestPlacementsArgs
    {
        public RequestPlacementsArgs(FeatureInfos featureInfos, ITextualStyle usedStyle, IStylingContext stylingContext, RectangleF extentOfAll)
        {
            FeatureInfos = featureInfos;
            UsedStyle = usedStyle;
            StylingContext = stylingContext;
            ExtentOfAll = extentOfAll;
        }

        public FeatureInfos FeatureInfos { get; private set; }

        public ITextualStyle UsedStyle { get; private set; }

        public IStylingContext StylingContext { get; private set; }

        public RectangleF ExtentOfAll { get; private set; }
    }
}
