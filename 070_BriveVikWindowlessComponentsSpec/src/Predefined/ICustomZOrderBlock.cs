namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// A component that sorts into a z-order block of its own among its siblings (lower blocks
    /// are drawn first, e.g. raster 1100, geographic layers 1000 and up, groups 1500, analyses 6000).
    /// </summary>
    public interface ICustomZOrderBlock
    {
        int GetZOrderBlock();
    }
}
