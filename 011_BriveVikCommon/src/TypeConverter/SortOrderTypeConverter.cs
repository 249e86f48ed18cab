namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Shows a <see cref="SortOrder"/> as plain text and offers its three values.
  /// </summary>
  public class SortOrderTypeConverter : KlartextTypeConverter
  {
    public SortOrderTypeConverter()
      : base(new object[] { SortOrder.None, SortOrder.Ascending, SortOrder.Descending },
             new[] { "Keine", "Aufsteigend", "Absteigend" }, true)
    {
    }
  }
}
