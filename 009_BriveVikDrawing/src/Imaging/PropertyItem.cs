namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// A metadata item of an image; mirrors System.Drawing.Imaging.PropertyItem.
    /// </summary>
    public sealed class PropertyItem
    {
        public int Id { get; set; }

        public int Len { get; set; }

        public short Type { get; set; }

        public byte[] Value { get; set; }
    }
}
