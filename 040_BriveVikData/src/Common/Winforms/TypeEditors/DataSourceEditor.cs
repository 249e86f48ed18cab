/*
 * Type editor for DataSource properties that uses the descriptor set in DefaultTableUIDescriptor.
 */
namespace BriveVik.Data.Common.Winforms.TypeEditors {
  using System.Windows.Forms;
  using BriveVik.Common.Controls.TypeEditors;
  using Data;
  using Common.TypeEditors;
  using BriveVik.Common.UIElements;
  using Common = BriveVik.Common;

  /// <summary>
  /// TypeEditor für eine Data.DataSource.
  /// </summary>
  public class DataSourceEditor : LTComponentTypeEditor {
    public static UITypeDescriptor DefaultTableUIDescriptor { get; set; }

    /// <summary>
    /// The static descriptor is read at construction, so it must be set before an editor is
    /// created; otherwise only an assertion is raised.
    /// </summary>
    public DataSourceEditor() {
      if(DefaultTableUIDescriptor != null)
        base.Descriptor = DefaultTableUIDescriptor;
      else
        Common.Logging.TraceHelper.Assert("Für DataSourceConverter wurde kein DefaultTableUIDescriptor gesetzt.");
      }
    }
  }
