/*
 * Creates a single SubstringColumn bound to the data source, with its caption and XAML icon taken
 * from resources.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Easymap.Controls.MapViewHelper;

namespace BriveVik.Easymap.App.CalculatedData
{
  public class SubstringColumnFactory : EMCalculatedColumnFactory
  {
    public SubstringColumnFactory()
    {
      this.Caption = CalculatedData_Resources.Teilstring;
    }
    protected override string GetXamlImageContent() {
      return CalculatedData_Resources.TeilstringspalteXaml;
    }

    public override BriveVik.Data.Common.Column[] Create(DataSourceBase dataSource) {
      SubstringColumn column = new SubstringColumn();
      column.SetDataSourceCore(dataSource);
      return new Column[] { column };
    }

  }
}
