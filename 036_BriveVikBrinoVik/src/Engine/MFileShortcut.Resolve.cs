namespace BriveVik.BrinoVik
{
    public partial class MFileShortcut
    {
        /// <summary>
        /// The target of a shell link (.lnk) file; any other path, or a link without a local
        /// target, is returned as it is.
        /// </summary>
        public static string Resolve(string path)
        {
            return BriveVik.GDI.Interop.FileShortcut.Resolve(path);
        }
    }
}
