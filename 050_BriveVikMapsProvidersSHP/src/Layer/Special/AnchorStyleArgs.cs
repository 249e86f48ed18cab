using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.SHP.Layer.Special
{
    /// <summary>
    /// Arguments of <see cref="TextLayer"/>.GetAnchorStyle: one label of one feature at one
    /// placement. DebugGraphics is the graphics of the current drawing, or null outside drawing.
    /// </summary>
    public class AnchorStyleArgs
    {
        public AnchorStyleArgs(FeatureID fid, ITextualStyle usedStyle, string text, LabelPosition labelPosition, IStylingContext stylingContext, IGraphics debugGraphics)
        {
            FID = fid;
            UsedStyle = usedStyle;
            Text = text;
            LabelPosition = labelPosition;
            StylingContext = stylingContext;
            DebugGraphics = debugGraphics;
        }

        public FeatureID FID { get; private set; }

        public ITextualStyle UsedStyle { get; private set; }

        public string Text { get; private set; }

        public LabelPosition LabelPosition { get; private set; }

        public IStylingContext StylingContext { get; private set; }

        public IGraphics DebugGraphics { get; private set; }
    }
}
