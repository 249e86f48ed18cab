namespace BriveVik.Easymap.App.DataManager
{
    /// <summary>
    /// Attribute names of the tables in the document XML.
    /// </summary>
    internal static class XmlNames
    {
        /// <summary>Caption of a component (written by the component base class).</summary>
        public const string Caption = "Caption";

        /// <summary>Filter expression of the filtered view of a table.</summary>
        public const string FilteredViewExpression = "FilteredViewExpression";
    }
}
