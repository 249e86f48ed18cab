/*
 * Choices for when tooltips are shown; All equals ShowAlways.
 */
namespace BriveVik.Common.Controls.Boxes
{
    public enum TooltipSettings
    {
        Hide,
        ShowForCropped,
        ShowAlways,
        ShowItemTooltip,
        All = ShowAlways
    }
}
