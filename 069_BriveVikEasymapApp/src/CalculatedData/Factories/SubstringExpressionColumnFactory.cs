/*
 * Supplies the Teilstring caption, the TeilstringspalteXaml icon and column creation: Create wraps
 * a new SubstringExpression bound to the factory's Document in one ExpressionColumn, logs the call
 * to telemetry and returns it as a one-element array.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Services;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class SubstringExpressionColumnFactory : ExpressionColumnFactory
    {
        public SubstringExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Teilstring;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.TeilstringspalteXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new SubstringExpression.SubstringExpression(this.Document);
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
