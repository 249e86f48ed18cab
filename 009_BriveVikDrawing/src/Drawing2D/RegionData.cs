namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// The serialized form of a region; mirrors System.Drawing.Drawing2D.RegionData.
    /// </summary>
    public sealed class RegionData
    {
        public byte[] Data { get; set; }
    }
}
