using System;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.CalculatedData.IterationColumnExpression
{
	/// <summary>
	/// Expression function of the column of a column report: the column shows, row by row, the
	/// value of the column the report is currently at, e.g.
	/// ValColumnReport([Spaltenreport1;Reports\Spaltenreport1;GetLTComponent]). The report drives
	/// the column, so it has no editor of its own.
	/// </summary>
	public class IterationColumnExpression : ExpressionFunctionBase, IEMDocumentProperty
	{
		public IterationColumnExpression()
		{
		}

		public IterationColumnExpression(EMDocument document)
		{
			this.Document = document;
		}

		public EMDocument Document { get; set; }

		public IterationColumnSettings Settings { get; set; } = new IterationColumnSettings();

		public override string ExpressionName
		{
			get { return "IterationColumnExpression"; }
		}

		public override string Caption
		{
			get { return BriveVik.Easymap.App.Reporting.IterationController.IterationController_Resources.Spaltenreport; }
		}

		public override bool SerializeSettings
		{
			get { return true; }
		}

		public override bool ShowDefaultDialog
		{
			get { return false; }
		}

		public override bool UseDefaultCaption
		{
			get { return false; }
		}

		public override IImage GetIcon(IconProviderArgs args)
		{
			return new IterationExpressionColumnFactory().GetIcon(args);
		}

		/// <summary>
		/// The report whose current column is shown.
		/// </summary>
		public void SetReport(ReportComponent report)
		{
			Settings.ReportComponentName = report?.Name;
			Settings.ReportComponentCaption = report?.Caption;
		}

		/// <summary>
		/// The type of the shown values: double and bool stay, every other type is shown as text.
		/// </summary>
		public void SetDataType(Type type)
		{
			if (type == typeof(double))
				Settings.DataType = IterationColumnDataType.tDouble;
			else if (type == typeof(bool))
				Settings.DataType = IterationColumnDataType.tBool;
			else
				Settings.DataType = IterationColumnDataType.tString;
		}

		/// <summary>
		/// The expression text of the settings (Val..., Bool... or StrColumnReport of the report).
		/// </summary>
		public string GetExpression()
		{
			string convert;
			switch (Settings.DataType)
			{
				case IterationColumnDataType.tDouble:
					convert = "Val";
					break;
				case IterationColumnDataType.tBool:
					convert = "Bool";
					break;
				default:
					convert = "Str";
					break;
			}
			return convert + "ColumnReport([" + Settings.ReportComponentName + ";Reports\\" + Settings.ReportComponentCaption + ";GetLTComponent])";
		}

		public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
		{
			args.Expression = GetExpression();
			return DlgResult.OK;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.AddCustomHandler("Settings", r =>
			{
				var settings = new IterationColumnSettings();
				settings.ReadXml(r);
				Settings = settings;
			});
			helper.ReadElements(null);
		}

		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Settings");
			Settings.WriteXml(writer);
			writer.WriteEndElement();
		}
	}
}
