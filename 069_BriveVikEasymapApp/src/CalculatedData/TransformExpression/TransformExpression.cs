/*
 * Turns a coordinate-transformation column's settings into an expression string and keeps those
 * settings across editing and XML persistence. Settings flow from the wizard page in
 * EditStatement, or from XML in ReadXml, into the Settings property, and GetExpression renders
 * them as a Transform or TransformLatLng call. UpdateLatLonColumnSet rewrites the source columns
 * of existing WGS84 columns and then regenerates their expressions, so the settings and the
 * expression text stay in step. WriteXml writes nothing while Settings is null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Projection;

namespace BriveVik.Easymap.App.CalculatedData.TransformExpression
{
	/// <summary>
	/// Calculated-column function that transforms the coordinates of two columns from one coordinate
	/// system into another (see <see cref="EMFilterRow.Transform"/>). Its settings are serialized as
	/// XML and turned into an expression string.
	/// </summary>
	public class TransformExpression : ExpressionFunctionBase, IEMDocumentProperty
	{
		public TransformExpression()
		{
		}

		public TransformExpression(EMDocument document)
		{
			this.Document = document;
		}

		public EMDocument Document { get; set; }

		public TransformExpressionSettings Settings { get; set; }

		public override string ExpressionName
		{
			get { return "TransformExpression"; }
		}

		public override string Caption
		{
			get { return CalculatedData_Resources.Koordinatentransformation; }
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
			return new TransformExpressionColumnFactory().GetIcon(args);
		}

		private static string Quote(string text)
		{
			// Escapes backslashes before quotes, so the backslashes added for quotes are not
			// doubled again. For example, a"b gives "a\"b", and null gives "".
			return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// The expression for the settings, e.g. Transform([X;X], [Y;Y], "proj=...", "proj=...", 0);
		/// for the WGS84 target TransformLatLng([X;X], [Y;Y], "proj=...").
		/// </summary>
		public static string GetExpression(TransformExpressionSettings settings)
		{
			if (settings == null)
				return null;
			// A missing source projection becomes the empty quoted string "" rather than failing.
			string src = settings.SourceProjection?.SemicolonSeparatedString;
			// A WGS84 target needs neither a target projection nor a target code, so
			// TransformLatLng takes only three arguments.
			if (settings.Target == ProjectionColumnTarget.WGS84)
			{
				return string.Format(CultureInfo.InvariantCulture, "TransformLatLng({0}, {1}, {2})",
					settings.XColumnTag, settings.YColumnTag, Quote(src));
			}
			// The enum is written as its integer value in the last argument. InvariantCulture
			// keeps that number free of culture-specific formatting.
			return string.Format(CultureInfo.InvariantCulture, "Transform({0}, {1}, {2}, {3}, {4})",
				settings.XColumnTag, settings.YColumnTag, Quote(src),
				Quote(settings.TargetProjection?.SemicolonSeparatedString), (int)settings.Target);
		}

		/// <summary>
		/// Gives every WGS84 transformation column of the table the (new) latitude/longitude columns of
		/// the table's coupling, so the columns follow a changed coupling.
		/// </summary>
		public static void UpdateLatLonColumnSet(EMDocument doc, ILTComponent dataSource, string latColumnName, string lonColumnName)
		{
			IDataSource ds = dataSource?.ToDataSource();
			// Does nothing unless the data source exists and both coupling columns are named and
			// present.
			if (ds == null || string.IsNullOrEmpty(latColumnName) || string.IsNullOrEmpty(lonColumnName))
				return;
			Column lat = ds.Columns[latColumnName];
			Column lon = ds.Columns[lonColumnName];
			if (lat == null || lon == null)
				return;
			// Loops over an array copy of the columns rather than the live collection.
			foreach (Column col in ds.Columns.ToArray())
			{
				var ec = col as ExpressionColumn;
				var te = ec?.ExpressionFunction as TransformExpression;
				// Skips deleted columns, columns that are not transformation columns, columns
				// without settings, and targets other than WGS84.
				if (te?.Settings == null || col.Deleted || te.Settings.Target != ProjectionColumnTarget.WGS84)
					continue;
				// X takes the longitude column and Y the latitude column, matching the x/y order
				// of the TransformLatLng arguments.
				te.Settings.XColumnTag = lon.ToTag();
				te.Settings.YColumnTag = lat.ToTag();
				// The expression is rebuilt from the changed settings; otherwise it would still
				// name the old columns.
				ec.Expression = GetExpression(te.Settings);
			}
		}

		public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
		{
			// The dialog edits a copy, so cancelling leaves Settings unchanged.
			var settings = new TransformExpressionSettings();
			if (Settings != null)
			{
				settings.SourceProjection = Settings.SourceProjection;
				settings.TargetProjection = Settings.TargetProjection;
				settings.Target = Settings.Target;
				settings.XColumnTag = Settings.XColumnTag;
				settings.YColumnTag = Settings.YColumnTag;
			}

			var page = new TransformExpressionPage();
			// Prefers the caller's column list. Otherwise it offers the non-deleted columns of the
			// data source, and it is null if neither exists.
			page.Columns = args.AvailableColumns ?? args.DataSource?.Columns.Where(c => !c.Deleted).Select(c => c.PropertyDescriptor);
			page.Settings = settings;
			page.EnableEditCaption = args.EditCaption;
			page.ColumnCaption = args.Caption;

			WizardDialog wizard = new WizardDialog();
			wizard.ConstantHeader = true;
			wizard.Title = CalculatedData_Resources.KoordinatentransformationTitle;
			wizard.Caption = CalculatedData_Resources.KoordinatentransformationCaption;
			wizard.Description = CalculatedData_Resources.KoordinatentransformationDescription;
			wizard.CaptionXamlImageDefinition = CalculatedData_Resources.KoordinatentransformationXaml;
			wizard.WizardMode = WizardModes.Aktion;
			wizard.Pages.Add(page);
			if (wizard.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
				return DlgResult.Cancel;

			// Only after OK are the copy, the caption (when caption editing was allowed) and the
			// regenerated expression taken over.
			Settings = settings;
			if (args.EditCaption)
				args.Caption = page.ColumnCaption;
			args.Expression = GetExpression(Settings);
			return DlgResult.OK;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Settings is replaced only when a Settings element is present; without one, the
			// previous value stays.
			helper.AddCustomHandler("Settings", r =>
			{
				var settings = new TransformExpressionSettings();
				settings.ReadXml(r);
				Settings = settings;
			});
			helper.ReadElements(null);
		}

		public override void WriteXml(XmlWriter writer)
		{
			if (Settings == null)
				return;
			writer.WriteStartElement("Settings");
			Settings.WriteXml(writer);
			writer.WriteEndElement();
		}
	}
}
