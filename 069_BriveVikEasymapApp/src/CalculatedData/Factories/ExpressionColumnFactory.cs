namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    /// <summary>
    /// Base of the factories that make an ExpressionColumn with a preset expression function
    /// (lookup, substring, geocoding, distance, ...). Init opens the column's editor.
    /// </summary>
    public abstract class ExpressionColumnFactory : EMCalculatedColumnFactory
    {
        protected ExpressionColumnFactory()
        {
        }
    }
}
