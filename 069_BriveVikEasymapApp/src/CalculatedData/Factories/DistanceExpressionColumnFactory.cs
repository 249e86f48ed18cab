/*
 * Supplies the caption, the XAML icon and column creation for distance columns: Create wraps a new
 * DistanceExpression bound to the factory's Document in a single ExpressionColumn, logs the call
 * to telemetry and returns a one-element array.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;
using BriveVik.Easymap.App.CalculatedData.DistanceExpression;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Maps.Services;
using BriveVik.Services;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class DistanceExpressionColumnFactory : ExpressionColumnFactory
    {
        public DistanceExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Entfernung;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.EntfernungXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            // Whatever Document holds at call time is passed on. No settings or expression text
            // are filled in here, unlike the AnzahlIn overload.
            col.ExpressionFunction = new DistanceExpression.DistanceExpression(this.Document);
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
