/*
 * Creates an iteration column for a report whose IterationController is an
 * EMColumnIterationController. The expression function gets the report and the controller's
 * iteration column data type, with its editor hidden, and only then is the column's expression
 * text generated from it. When there is no report, or the controller is of another type, Create
 * returns an empty array.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.CalculatedData.IterationColumnExpression;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class IterationExpressionColumnFactory : ExpressionColumnFactory
    {
        public IterationExpressionColumnFactory()
        {
        }

        public IterationExpressionColumnFactory(EMDocument doc, ReportComponent report)
            : this()
        {
            this.Document = doc;
            this.Report = report;
        }

        public ReportComponent Report { get; set; }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new IterationColumnExpression.IterationColumnExpression(this.Document);
            col.ExpressionFunction.ShowEditor = false;
            var iterContr = this.Report?.IterationController as EMColumnIterationController;
            // The ExpressionColumn built above is discarded in this case, and no telemetry is
            // logged.
            if (iterContr == null)
                return new Column[0];
            var expressionFunction = (IterationColumnExpression.IterationColumnExpression)col.ExpressionFunction;
            expressionFunction.SetReport(this.Report);
            expressionFunction.SetDataType(iterContr.IterationColumnDataType);
            // GetExpression runs after SetReport and SetDataType, so the generated text reflects
            // both.
            col.Expression = expressionFunction.GetExpression();

            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
