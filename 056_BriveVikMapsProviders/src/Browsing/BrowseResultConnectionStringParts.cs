/*
 * Constant key names, Provider and Connection, for the parts of a browse result connection string.
 */
namespace BriveVik.Maps.Providers.Browsing
{
    public static class BrowseResultConnectionStringParts
    {
        #region Static Members

        public const string Provider = "Provider";
        public const string Connection = "Connection";

        #endregion
    }
}
