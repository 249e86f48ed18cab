/*
 * Callbacks that take a percent-ready int for serialization progress and a status string.
 */
namespace BriveVik.Common.Xml
{
    public delegate void SetSerializationProgressHandler(int percentReady);
    public delegate void SetStatusHandler(string s);
}
