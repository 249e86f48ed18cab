namespace BriveVik.Common.Graphics.TransparentImage {
    public enum ColorizeMode {
        NoColorize,
        ReplaceOne,
        ColorizeAll,
        ColorizeArea,
        None = NoColorize
    }
}
