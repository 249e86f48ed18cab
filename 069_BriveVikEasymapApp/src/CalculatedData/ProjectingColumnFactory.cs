/*
 * Creates a coordinate transformation as two ProjectingColumn objects, one for X and one for Y,
 * which name each other as partners. Init then opens the shared editor on them and reports false
 * when the array does not hold exactly two columns or when the dialog is cancelled.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common.Columns;

namespace BriveVik.Easymap.App.CalculatedData
{
    public class ProjectingColumnFactory : EMCalculatedColumnFactory
    {

        public ProjectingColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Koordinatentransformation;
        }

        protected override string GetXamlImageContent() {
          return CalculatedData_Resources.KoordinatentransformationXaml;
        }

        public override Column[] Create(DataSourceBase dataSource) {

          // bei der Koordinatentransformation muss es 2 Spalten geben. Da kann ich nicht auf
          // einen constructor ausweichen. Deswegen sind die Spalten immer Default und eine Initialisierung
          // mit den Koordinatnen oder so ist nicht im Consructor vorgesehen.

          ProjectingColumn xAxis = new ProjectingColumn();
          xAxis.ProjDim = ProjDim.X;
          xAxis.Caption = CalculatedData_Resources.KoordinatentransformationCaption;

          ProjectingColumn yAxis = new ProjectingColumn();
          yAxis.ProjDim = ProjDim.Y;
          yAxis.Caption = CalculatedData_Resources.KoordinatentransformationY1;

          // Each column stores its partner's name, so both can find each other later through the
          // data source's column collection.
          xAxis.SecondColumnName = yAxis.Name;
          yAxis.SecondColumnName = xAxis.Name;
          xAxis.SetDataSourceCore(dataSource);
          yAxis.SetDataSourceCore(dataSource);

          return new Column[] { xAxis, yAxis };
        }

        public override bool Init(IDataSource dataSource, Column[] columns) {
          // Init relies on the order that Create returns: index 0 is edited as the X column and
          // index 1 is treated as its partner.
          if (columns.GetLength(0) != 2) {
            return false;
          }

          ProjectingColumn.ProjectingColumnEditor editor =
                        new ProjectingColumn.ProjectingColumnEditor((ProjectingColumn) columns[0], (ProjectingColumn) columns[1]);

      // The cast uses as, so a document form that is not a Control gives a null owner window for
      // the dialog.
      Control wnd = this.Document.Form as Control;

          if (editor != null && !editor.Edit(wnd))
            return false;

          return true;
        }
    }
}
