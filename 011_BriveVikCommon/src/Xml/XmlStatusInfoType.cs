
/*
 * Status entry kinds. Info and INFO alias Information (2), and Critical aliases Error (0).
 */
namespace BriveVik.Common.Xml
{
    public enum XmlStatusInfoType
    {
        Error,
        Warning,
        Information,
        Message,
        Verbose,
        AutoCorrection,
        Info = Information,
        INFO = Information,
        Critical = Error
    }
}
