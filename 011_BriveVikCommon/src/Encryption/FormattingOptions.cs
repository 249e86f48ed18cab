namespace BriveVik.Common.Encryption
{
    /// <summary>
    /// None is 0, so it is the default value of the enum.
    /// </summary>
    public enum FormattingOptions
    {
        None = 0,
        InsertLineBreaks = 1,
        //URL conform Base64Url tokens
        UrlToken = 2
    }
}
