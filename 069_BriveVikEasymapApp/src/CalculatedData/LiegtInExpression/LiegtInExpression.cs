using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Easymap.App.CalculatedData.LiegtInExpression
{
	/// <summary>
	/// Calculated-column function that gives, per row, the objects of a target layer in which the
	/// row's position lies (see <see cref="EMFilterRow.LiegtIn"/> and
	/// <see cref="EMFilterRow.LiegtInLatLon"/>). The position comes from the coupling of the table
	/// (key of a map object or latitude/longitude columns). Its settings are serialized as XML and
	/// turned into an expression string.
	/// </summary>
	public class LiegtInExpression : ExpressionFunctionBase, IEMDocumentProperty
	{
		public LiegtInExpression()
		{
		}

		public LiegtInExpression(EMDocument document)
		{
			this.Document = document;
		}

		public EMDocument Document { get; set; }

		public LiegtInSettings Settings { get; set; }

		public override string ExpressionName
		{
			get { return "LiegtInExpression"; }
		}

		public override string Caption
		{
			get { return CalculatedData_Geographic_Resources.LiegtInGebietColumnDefCaption; }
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
			return new LiegtInExpressionColumnFactory().GetIcon(args);
		}

		/// <summary>
		/// Takes the kind of positioning and its columns (as tags of the table) from a geocoder: a
		/// map object geocoder gives the source layer and key column, a lat/lon geocoder the
		/// latitude and longitude columns.
		/// </summary>
		public static void FillSettingsFromGeocoder(LiegtInSettings settings, IGeocoderComponent geocoder, IDataSource ds)
		{
			if (settings == null || geocoder == null)
				return;
			var mog = geocoder as MapObjectGeocoder;
			var llg = geocoder as LatLonGeocoder;
			if (mog != null)
			{
				settings.GeocoderType = GeocoderType.Map;
				settings.SourceGeographicLayer = mog.Layer;
				settings.KeyColumnTag = ToTag(ds, mog.m_FieldKey);
			}
			else if (llg != null)
			{
				settings.GeocoderType = GeocoderType.LatLon;
				settings.LatColumnTag = ToTag(ds, llg.m_FieldLat);
				settings.LonColumnTag = ToTag(ds, llg.m_FieldLon);
			}
			// The geocoder of the settings is built again from the new values.
			settings.Geocoder = null;
		}

		private static string ToTag(IDataSource ds, string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
				return null;
			Column col = ds?.Columns[columnName];
			return col != null ? col.ToTag() : "[" + columnName + "]";
		}

		private static string Quote(string text)
		{
			return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// The expression for the settings, e.g. LiegtIn("Gemeinden", "PLZ-Gebiete", "PLZ") or
		/// LiegtInLatLon("Gemeinden", "Lat", "Lon"). Null while the target or the positioning is not set.
		/// </summary>
		public static string GetExpression(LiegtInSettings settings, IDataSource ds)
		{
			if (settings?.TargetLayer == null)
				return null;
			string target = settings.TargetLayer.Name;
			if (settings.GeocoderType == GeocoderType.LatLon)
			{
				return string.Format(CultureInfo.InvariantCulture, "LiegtInLatLon({0}, {1}, {2})",
					Quote(target), Quote(settings.LatColumnTag.ToTagName()), Quote(settings.LonColumnTag.ToTagName()));
			}
			if (settings.SourceGeographicLayer == null)
				return null;
			return string.Format(CultureInfo.InvariantCulture, "LiegtIn({0}, {1}, {2})",
				Quote(target), Quote(settings.SourceGeographicLayer.Name), Quote(settings.KeyColumnTag.ToTagName()));
		}

		public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
		{
			if (Settings == null)
				Settings = new LiegtInSettings();
			Settings.Document = Document;

			// Positioning comes from the coupling of the table when none is set yet.
			if (string.IsNullOrEmpty(Settings.KeyColumnTag) && string.IsNullOrEmpty(Settings.LatColumnTag) && Document != null && args.DataSource != null)
			{
				var kopplung = KopplungHelper.GetAllKopplungItems(Document)
					.FirstOrDefault(_k => object.Equals(_k.DataSource, args.DataSource) && KopplungHelper.IsValid(_k));
				if (kopplung != null)
					FillSettingsFromGeocoder(Settings, KopplungHelper.GetGeocoder(kopplung), args.DataSource);
			}

			if (Settings.TargetLayer == null)
				Settings.TargetLayer = Settings.GetTargetLayers(args.DataSource).FirstOrDefault();
			if (Settings.TargetLayer == null)
			{
				MessageBox.Show(wndParent.ToWin32(), CalculatedData_Geographic_Resources.LiegtInErrNoLayer, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return DlgResult.Cancel;
			}

			PropertyDialog dlg = new PropertyDialog();
			dlg.SelectedObject = Settings;
			dlg.ConstantHeader = true;
			dlg.Title = CalculatedData_Resources.Eigenschaften;
			dlg.Caption = Caption;
			if (dlg.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
				return DlgResult.Cancel;

			string expression = GetExpression(Settings, args.DataSource);
			if (expression == null)
				return DlgResult.Cancel;
			if (args.EditCaption && string.IsNullOrEmpty(args.Caption))
				args.Caption = Caption;
			args.Expression = expression;
			return DlgResult.OK;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.AddCustomHandler("Settings", r =>
			{
				var settings = new LiegtInSettings();
				settings.Document = Document;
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
