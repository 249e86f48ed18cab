namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Converts an html text into rich text.
    /// </summary>
    public delegate string HtmlToRtfConversion(string html);
}
