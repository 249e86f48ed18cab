/*
 * Supplies the caption and icon markup for a coordinate transformation column, and creates it as
 * one expression column whose function is a TransformExpression bound to the factory's document;
 * each creation is logged.
 */
using BriveVik.Data.Common;
using BriveVik.Services;

namespace BriveVik.Easymap.App.CalculatedData.Factories
{
	/// <summary>
	/// Creates an unconfigured coordinate transformation column; the settings are chosen in its editor.
	/// </summary>
	public class TransformExpressionColumnFactory : ExpressionColumnFactory
	{
		public TransformExpressionColumnFactory()
		{
			this.Caption = CalculatedData_Resources.Koordinatentransformation;
		}

		protected override string GetXamlImageContent()
		{
			return CalculatedData_Resources.KoordinatentransformationXaml;
		}

		public override Column[] Create(DataSourceBase dataSource)
		{
			var col = new ExpressionColumn(dataSource);
			// The function takes the factory's Document as it is at the moment Create runs.
			col.ExpressionFunction = new TransformExpression.TransformExpression(this.Document);
			Telemetry.LogAction($"ExpressionColumnFactory Create: {this.GetType()}");
			return new Column[] { col };
		}
	}
}
