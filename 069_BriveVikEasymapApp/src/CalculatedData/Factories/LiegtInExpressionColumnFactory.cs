/*
 * Supplies the caption, the XAML icon and column creation for LiegtIn columns: Create wraps a new
 * LiegtInExpression bound to the factory's Document in one ExpressionColumn, logs the call to
 * telemetry and returns a one-element array without filling in any expression settings.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Services;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class LiegtInExpressionColumnFactory : ExpressionColumnFactory
    {
        public LiegtInExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Geographic_Resources.LiegtInGebietColumnDefCaption;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.LiegtInXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new LiegtInExpression.LiegtInExpression(this.Document);
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
