/*
 * Holds a settable double PreviewValue for previewing a format.
 */
namespace BriveVik.Data
{
  public interface IFormatPreview
  {
    double PreviewValue { get; set; }
  }
}
