/*
 * Supplies the Referenzspalte caption, the NachschlagespalteXaml icon and column creation: Create
 * wraps a new LookupExpression bound to the factory's Document in one ExpressionColumn, logs the
 * call to telemetry and returns it as a one-element array.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
using BriveVik.Services;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class LookupExpressionColumnFactory : ExpressionColumnFactory
    {
        public LookupExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Referenzspalte;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.NachschlagespalteXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new LookupExpression.LookupExpression(this.Document);
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
