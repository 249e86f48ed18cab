/*
 * Creates geocoding columns, which can be preconfigured before Create is called. Create builds an
 * ExpressionColumn around a GeocodeExpression, copies the ShowEditor flag to it, applies
 * ColumnName and GeocodeSettings only when they are set, and logs telemetry. Init runs the base
 * initialization and then switches ShowEditor on again for every column whose expression function
 * exists. As a result, a false ShowEditor affects only the creation step and does not carry past
 * Init.
 */
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
    class GeocodeExpressionColumnFactory : ExpressionColumnFactory
    {
        /// <summary>
        /// Copied onto each new expression function by Create; defaults to true.
        /// </summary>
        public bool ShowEditor { get; set; } = true;
        public GeocodeExpressionColumnFactory()
        {
            this.Caption = CalculatedData_Resources.Addressgeokodierung;
        }

        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.Addresse;
        }

        public AdressGeocodeSettings GeocodeSettings { get; set; }

        public string ColumnName { get; set; }

        public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new ExpressionColumn(dataSource);
            col.ExpressionFunction = new GeocodeExpression.GeocodeExpression(this.Document);
            col.ExpressionFunction.ShowEditor = this.ShowEditor;
            // A null or empty ColumnName keeps the column's default name.
            if (!string.IsNullOrEmpty(this.ColumnName))
            {
                col.Name = this.ColumnName;
            }
            // Without preset settings, the expression keeps what its constructor gave it.
            // SetSettings also receives the data source the column belongs to.
            if (this.GeocodeSettings != null)
            {
                ((GeocodeExpression.GeocodeExpression)col.ExpressionFunction).SetSettings(this.GeocodeSettings, dataSource);
            }

            Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");
            return new Column[] { col };
        }

        public override bool Init(IDataSource dataSource, Column[] columns)
        {
            var ret = base.Init(dataSource, columns);
            // Cast<> throws InvalidCastException as soon as an element is not an ExpressionColumn.
            foreach (var item in columns.Cast<ExpressionColumn>())
            {
                if (item.ExpressionFunction != null)
                    item.ExpressionFunction.ShowEditor = true;
            }
            return ret;
        }
    }
}
