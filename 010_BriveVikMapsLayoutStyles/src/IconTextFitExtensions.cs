/*
 * Classifies IconTextFit values: Both counts as vertical and horizontal, Height only as vertical,
 * Width only as horizontal, and any other value as neither.
 */
namespace BriveVik.Maps.Layout.Styles
{
    public static class IconTextFitExtensions
    {
        public static bool IsVertical(this IconTextFit fit)
        {
            return fit == IconTextFit.Both || fit == IconTextFit.Height;
        }
        public static bool IsHorizontal(this IconTextFit fit)
        {
            return fit == IconTextFit.Both || fit == IconTextFit.Width;
        }
    }
}
