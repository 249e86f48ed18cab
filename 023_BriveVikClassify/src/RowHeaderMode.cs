/*
 * Three row header options for a grid: None, Pick or Numbering.
 */
namespace BriveVik.Classify {
    public enum RowHeaderMode {
        None,
        Pick,
        Numbering

    }
}
