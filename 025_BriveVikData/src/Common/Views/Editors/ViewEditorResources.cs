/*
 * Holds the view editor's German labels and messages as read-only static properties, each
 * returning a fixed literal; the ones with {0} and {1} are composite format strings whose holes
 * must be filled before the text is shown.
 */
namespace BriveVik.Data.Common.Views.Editors
{
    /// <summary>
    /// Texts of the view editor (joins, unions, aggregations, calculated columns).
    /// </summary>
    internal static class ViewEditorResources
    {
        public static string DefaultCalculatedColumnCaption => "Berechnete Spalte {0}";
        public static string ErrColumnNotInResultSet => "Die Spalte {0} ist nicht in der Ergebnismenge enthalten.";
        public static string ErrExpressionEval => "Der Ausdruck \"{0}\" kann nicht ausgewertet werden: {1}";
        /// <summary>
        /// Unlike ErrExpressionEval, {0} here is the column's name rather than the expression text.
        /// </summary>
        public static string ErrExpressionEval2 => "Der Ausdruck der Spalte \"{0}\" kann nicht ausgewertet werden: {1}";
        public static string ErrInvalidConnection => "Die Tabellen \"{0}\" und \"{1}\" können nicht verbunden werden.";
        public static string ErrNoColumnsSelected => "Es sind keine Spalten ausgewählt.";
        public static string ErrReadingView => "Fehler beim Lesen der Ansicht.";
        /// <summary>
        /// The table is named only through its key column, which goes into {0}.
        /// </summary>
        public static string ErrTableNotFound => "Die Tabelle mit der Schlüsselspalte {0} wurde nicht gefunden.";
        public static string txtAdd => "Hinzufügen";
        public static string txtClose => "Schließen";
    }
}
