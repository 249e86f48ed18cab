namespace BriveVik.Easymap.Publisher.Model.Settings
{
    /// <summary>
    /// Workbook data entered on the settings page (title, description, category and the user
    /// groups that may read or change the workbook); sent with the upload.
    /// </summary>
    public class WorkbookSettings
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public string GroupRead { get; set; }

        public string GroupWrite { get; set; }
    }
}
