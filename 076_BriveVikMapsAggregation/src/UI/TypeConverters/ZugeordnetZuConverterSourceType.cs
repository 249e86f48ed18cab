namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Indicates the source type of a <see cref="ZugeordnetZuConverter"/> value.
  /// </summary>
  public enum ZugeordnetZuConverterSourceType
    {
    /// <summary>
    /// An object of <see cref="System.Type"/>.
    /// </summary>
    TypeObject,
    /// <summary>
    /// An <see cref="System.Array"/> of objects of <see cref="System.Type"/>.
    /// </summary>
    TypeObjectArray
    }
}
