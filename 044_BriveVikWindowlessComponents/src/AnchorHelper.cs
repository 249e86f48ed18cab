namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Combined anchors.
    /// </summary>
    public static class AnchorHelper
    {
        public const Anchor TopLeft = Anchor.Top | Anchor.Left;
    }
}
