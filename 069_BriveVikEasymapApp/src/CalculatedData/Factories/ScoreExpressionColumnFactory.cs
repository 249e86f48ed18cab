/*
 * Supplies the caption, icon and creation of score columns: Create wraps a ScoreExpression bound
 * to the factory's Document in one ExpressionColumn, may give it a number format, logs telemetry
 * and returns a one-element array.
 */
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.Score;
using BriveVik.Services;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    public class ScoreExpressionColumnFactory : ExpressionColumnFactory
    {
        public ScoreExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Score;
        }

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.ScoreXaml;
        }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new ScoreExpression(this.Document);
            // The column takes the default format for double only when that setting is a
            // TypeConverter; otherwise its TypeConverter stays as constructed.
            if (FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double)) is System.ComponentModel.TypeConverter tc)
            {
                col.TypeConverter = tc;
            }
            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");

            return new Column[] { col };
        }
    }
}
