namespace BriveVik.Common.IO
{
    /// <summary>
    /// Plain file moniker: a display name and the file name.
    /// </summary>
    public class FileMoniker : IFileMoniker
    {
        public FileMoniker(string name, string filename)
        {
            Name = name;
            Filename = filename;
        }

        public string Name { get; set; }

        public string Filename { get; set; }
    }
}
