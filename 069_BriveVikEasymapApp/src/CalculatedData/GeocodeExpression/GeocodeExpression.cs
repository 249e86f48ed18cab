using System;
using System.ComponentModel;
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
using BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression
{
    /// <summary>
    /// Expression function of an address geocoding column: the address columns and options of
    /// its AdressGeocodeSettings are turned into a Geocode(...) expression, which the document's
    /// geocoding service (with its caches) evaluates to the position of each row.
    /// </summary>
    public class GeocodeExpression : ExpressionFunctionBase, IEMDocumentProperty, IGeocodeExpressionInternals
    {
        private AdressGeocodeSettings m_Settings;

        public GeocodeExpression()
        {
        }

        public GeocodeExpression(EMDocument document)
        {
            this.Document = document;
        }

        public EMDocument Document { get; set; }

        public override string ExpressionName
        {
            get { return "GeocodeExpression"; }
        }

        public override string Caption
        {
            get { return CalculatedData_Resources.Addressgeokodierung; }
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
            return new GeocodeExpressionColumnFactory().GetIcon(args);
        }

        #region Settings

        /// <summary>
        /// The settings as the user sees them (column captions) for the given table.
        /// </summary>
        public AdressGeocodeSettings GetSettings(IDataSource ds)
        {
            if (m_Settings == null)
                return null;
            return ds == null ? m_Settings : m_Settings.GetExternalRepresenation(ds);
        }

        /// <summary>
        /// Takes over the settings (stored in the table's internal form).
        /// </summary>
        public void SetSettings(AdressGeocodeSettings settings, IDataSource ds)
        {
            if (settings == null)
            {
                m_Settings = null;
                return;
            }
            m_Settings = ds == null ? (AdressGeocodeSettings)settings.Clone() : settings.GetInternalRepresentation(ds);
        }

        #endregion

        /// <summary>
        /// The expression for the settings, e.g. Geocode("Strasse", "Nr", "PLZ", "Ort", "", "", "DE",
        /// "pags", 0, 0, 0, 0).
        /// </summary>
        public static string GetExpression(AdressGeocodeSettings settings)
        {
            if (settings == null)
                return null;
            return string.Format(CultureInfo.InvariantCulture,
                "Geocode({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11})",
                Quote(settings.StreetCol), Quote(settings.HNrCol), Quote(settings.PlzCol), Quote(settings.OrtCol),
                Quote(settings.DistrictCol), Quote(settings.CountryCol), Quote(settings.DefaultCountry), Quote(settings.Provider),
                settings.MinimumStreetQuality, settings.MinimumHNrQuality, settings.MinimumPlzQuality, settings.MinimumOrtQuality);
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Gives every geocoding column of the table the (new) address settings of the table's
        /// address coupling, so the columns follow a changed coupling.
        /// </summary>
        public static void UpdateAdressColumnSet(EMDocument doc, ILTComponent dataSource, AdressGeocodeSettings settings)
        {
            IDataSource ds = dataSource?.ToDataSource();
            if (ds == null || settings == null)
                return;
            foreach (Column col in ds.Columns.ToArray())
            {
                var ec = col as ExpressionColumn;
                var ge = ec?.ExpressionFunction as GeocodeExpression;
                if (ge == null || col.Deleted)
                    continue;
                ge.SetSettings(settings, ds);
                ec.Expression = GetExpression(ge.m_Settings);
            }
        }

        public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
        {
            AdressGeocodeSettings settings = m_Settings != null ? (AdressGeocodeSettings)m_Settings.Clone() : new AdressGeocodeSettings();
            var columns = args.AvailableColumns ?? args.DataSource?.Columns.Where(c => !c.Deleted).Select(c => c.PropertyDescriptor);
            if (m_Settings == null && args.DataSource != null && columns != null)
                GeocodeSettingsHelper.Init(settings, args.DataSource, columns);

            var surrogate = new GeocodeSettingsSurrogates(settings, columns);
            // The service's providers and the countries it names (for the chosen provider) fill the
            // dialog's lists as they arrive.
            surrogate.InitializeAsync();
            surrogate.UpdateCountryList();
            surrogate.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(surrogate.Provider)) surrogate.UpdateCountryList(); };
            PropertyDialog dlg = new PropertyDialog();
            dlg.SelectedObject = surrogate;
            dlg.ConstantHeader = true;
            dlg.Title = CalculatedData_Resources.Eigenschaften;
            dlg.Caption = Caption;
            // OK is refused while the settings are not usable; the first rule violated is shown.
            dlg.Finish += (s, e) =>
            {
                string error = surrogate.GetSettingsError();
                if (error != null)
                {
                    MessageBox.Show(dlg, error, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            };
            if (dlg.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
                return DlgResult.Cancel;

            m_Settings = settings;
            if (args.EditCaption && string.IsNullOrEmpty(args.Caption))
                args.Caption = Caption;
            args.Expression = GetExpression(m_Settings);
            return DlgResult.OK;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            helper.AddCustomHandler("GeocodeSettings", r =>
            {
                var settings = new AdressGeocodeSettings();
                settings.ReadXml(r);
                m_Settings = settings;
            });
            helper.ReadElements(null);
        }

        public override void WriteXml(XmlWriter writer)
        {
            if (m_Settings == null)
                return;
            writer.WriteStartElement("GeocodeSettings");
            m_Settings.WriteXml(writer);
            writer.WriteEndElement();
        }
    }
}
