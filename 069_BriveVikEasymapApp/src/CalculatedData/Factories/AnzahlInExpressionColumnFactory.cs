/*
 * Builds calculated columns backed by an AnzahlInExpression bound to the factory's Document. The
 * override of Create wraps a fresh expression function in one ExpressionColumn, logs the call to
 * telemetry and returns it as a one-element array. The extra Create overload reuses that path,
 * then fills the expression's settings with the document, a target layer, a SymbolAnalysisLayer
 * and a key column tag, and finally generates the column's expression text from those settings.
 */
using System;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Services;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class AnzahlInExpressionColumnFactory : ExpressionColumnFactory
    {
        public AnzahlInExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Geographic_Resources.AnzahlElementeInColumnDefCaption;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.AnzahlElementeInXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new AnzahlInExpression.AnzahlInExpression(this.Document);
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }

        public Column Create(DataSourceBase dataSource, WindowlessComponent layer, string keyColumnName,
            SymbolAnalysisLayer sal)
        {
            // A separate factory receives this Document, so the new expression function is built
            // with the same document while this factory's own state stays untouched.
            var tmpFact = new AnzahlInExpressionColumnFactory();
            tmpFact.Document = this.Document;
            var col = tmpFact.Create(dataSource).FirstOrDefault() as ExpressionColumn;
            var expr = (AnzahlInExpression.AnzahlInExpression)col.ExpressionFunction;
            // A fresh expression may have no settings yet; creating them here gives the
            // assignments below a target.
            if (expr.Settings == null)
            {
                expr.Settings = new AnzahlInSettings();
            }

            var sett = expr.Settings;
            sett.Document = this.Document;
            sett.SymbolAnalysisLayer = sal;
            sett.TargetLayer = layer;
            // The null-conditional leaves KeyColumnTag null when the column lookup yields null.
            sett.KeyColumnTag = dataSource.Columns[keyColumnName]?.ToTag();
            // The expression text is generated from the finished settings, so this must follow
            // every assignment above.
            col.Expression = AnzahlInExpression.AnzahlInExpression.GetExpression(sett);

            return col;
        }
    }
}
