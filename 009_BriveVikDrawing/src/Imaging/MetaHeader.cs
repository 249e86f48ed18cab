/*
 * Plain data holder for the fields of a WMF metafile header; each property is a settable value
 * with no checks or derived state.
 */
namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// Header of a WMF metafile; mirrors System.Drawing.Imaging.MetaHeader.
    /// </summary>
    public sealed class MetaHeader
    {
        public short Type { get; set; }

        public short HeaderSize { get; set; }

        public short Version { get; set; }

        public int Size { get; set; }

        public short NoObjects { get; set; }

        public int MaxRecord { get; set; }

        public short NoParameters { get; set; }
    }
}
