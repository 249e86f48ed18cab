/*
 * Builds and keeps the settings of a distance column. EditStatement shows the stored column tags
 * as captions in a property grid. When the user confirms, it turns the chosen captions back into
 * tags, clamps the reference point and writes the number format, the caption and the expression
 * text into the args. ReadXml and WriteXml store the same four settings as attributes, so a saved
 * column can be edited again later. ColumnCaptionConverter reads the data source from the
 * DistanceSettings instance to fill the column drop-downs.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;

namespace BriveVik.Easymap.App.CalculatedData.DistanceExpression
{
    /// <summary>
    /// Expression function of a distance column: the great-circle distance in kilometres from
    /// the position of each row (its latitude and longitude columns, WGS84) to a reference point.
    /// The settings are saved with the column and turned into an expression such as
    /// Distance([Lat;Breite], [Lon;Länge], 52.52, 13.405).
    /// </summary>
    public class DistanceExpression : ExpressionFunctionBase, IEMDocumentProperty
    {
        /// <summary>
        /// Leaves Document null, and the settings keep their defaults (null tags, reference point
        /// 0, 0) until ReadXml or EditStatement sets them.
        /// </summary>
        public DistanceExpression()
        {
        }

        public DistanceExpression(EMDocument document)
        {
            this.Document = document;
        }

        public EMDocument Document { get; set; }

        /// <summary>Tag of the latitude column.</summary>
        public string LatColumnTag { get; set; }

        /// <summary>Tag of the longitude column.</summary>
        public string LonColumnTag { get; set; }

        /// <summary>Latitude of the reference point (degrees, WGS84).</summary>
        public double ReferenceLat { get; set; }

        /// <summary>Longitude of the reference point (degrees, WGS84).</summary>
        public double ReferenceLon { get; set; }

        public override string ExpressionName
        {
            get { return "DistanceExpression"; }
        }

        public override string Caption
        {
            get { return CalculatedData_Resources.Entfernung; }
        }

        /// <summary>
        /// Unlike DefaultExpression, this function has settings to keep: the two column tags and
        /// the reference point, written by WriteXml.
        /// </summary>
        public override bool SerializeSettings
        {
            get { return true; }
        }

        /// <summary>
        /// EditStatement's property dialog takes the place of the default expression dialog.
        /// </summary>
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
            return new DistanceExpressionColumnFactory().GetIcon(args);
        }

        /// <summary>
        /// The expression text for the given settings.
        /// </summary>
        public static string GetExpression(string latColumnTag, string lonColumnTag, double referenceLat, double referenceLon)
        {
            // InvariantCulture keeps a decimal point, so under a German culture 52.52 does not
            // become "52,52", which the comma-separated arguments could not tell apart.
            return string.Format(CultureInfo.InvariantCulture, "Distance({0}, {1}, {2}, {3})",
                latColumnTag, lonColumnTag, referenceLat, referenceLon);
        }

        public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
        {
            // The dialog works with captions. A tag that no longer resolves, or a missing data
            // source, leaves that field null.
            var settings = new DistanceSettings(args.DataSource);
            settings.LatColumn = args.DataSource?.Columns.FromTag(LatColumnTag)?.Caption;
            settings.LonColumn = args.DataSource?.Columns.FromTag(LonColumnTag)?.Caption;
            settings.ReferenceLat = ReferenceLat;
            settings.ReferenceLon = ReferenceLon;

            PropertyDialog dlg = new PropertyDialog();
            dlg.SelectedObject = settings;
            dlg.ConstantHeader = true;
            dlg.Title = CalculatedData_Resources.Entfernung;
            dlg.Caption = CalculatedData_Resources.Entfernung;
            // Cancelling leaves the stored settings and the args untouched.
            if (dlg.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
                return DlgResult.Cancel;

            // Resolves the captions picked in the dialog back to columns. If either one is left
            // empty or is not found, the result is Cancel and nothing is changed, even though the
            // dialog returned OK.
            Column lat = args.DataSource?.Columns.FromNameOrCaption(settings.LatColumn);
            Column lon = args.DataSource?.Columns.FromNameOrCaption(settings.LonColumn);
            if (lat == null || lon == null)
                return DlgResult.Cancel;

            // Tags are kept rather than captions, and EditStatement turns them back into captions
            // with FromTag next time.
            LatColumnTag = lat.ToTag();
            LonColumnTag = lon.ToTag();
            // Clamps out-of-range input, so a latitude of 95 becomes 90 and a longitude of -200
            // becomes -180; the expression is built from the clamped values.
            ReferenceLat = Math.Max(-90, Math.Min(90, settings.ReferenceLat));
            ReferenceLon = Math.Max(-180, Math.Min(180, settings.ReferenceLon));

            // The result is shown as a number with two decimal places.
            args.TypeConverter = new EMZahlFormatSetting(2, false);
            // Fills in a caption only when the caller allows it and none is set yet, so a caption
            // the user typed is kept; the text is the resource text followed by " (km)".
            if (args.EditCaption && string.IsNullOrEmpty(args.Caption))
                args.Caption = string.Format("{0} (km)", CalculatedData_Resources.Entfernung);
            args.Expression = GetExpression(LatColumnTag, LonColumnTag, ReferenceLat, ReferenceLon);
            return DlgResult.OK;
        }

        public override void ReadXml(XmlReader reader)
        {
            // The attribute names must match those written by WriteXml.
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            LatColumnTag = helper.GetAttribute("LatColumnTag", LatColumnTag);
            LonColumnTag = helper.GetAttribute("LonColumnTag", LonColumnTag);
            ReferenceLat = helper.GetAttribute("ReferenceLat", ReferenceLat);
            ReferenceLon = helper.GetAttribute("ReferenceLon", ReferenceLon);
            helper.ReadElements(null);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Writes the same four attribute names that ReadXml reads back.
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("LatColumnTag", LatColumnTag);
            helper.WriteAttributeString("LonColumnTag", LonColumnTag);
            helper.WriteAttributeString("ReferenceLat", ReferenceLat);
            helper.WriteAttributeString("ReferenceLon", ReferenceLon);
        }

        /// <summary>
        /// The settings as shown in the property dialog; the columns are chosen by caption.
        /// </summary>
        private class DistanceSettings
        {
            /// <summary>
            /// The data source is kept so that ColumnCaptionConverter can reach it through
            /// context.Instance.
            /// </summary>
            public DistanceSettings(IDataSource dataSource)
            {
                DataSource = dataSource;
            }

            /// <summary>
            /// Hidden from the property grid; it is used only to list the columns.
            /// </summary>
            [Browsable(false)]
            public IDataSource DataSource { get; private set; }

            /// <summary>
            /// The converter limits the value to the captions of the table's columns.
            /// </summary>
            [Category("Position"), DisplayName("Breite (Spalte)"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string LatColumn { get; set; }

            [Category("Position"), DisplayName("Länge (Spalte)"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string LonColumn { get; set; }

            [Category("Bezugspunkt"), DisplayName("Breite")]
            public double ReferenceLat { get; set; }

            [Category("Bezugspunkt"), DisplayName("Länge")]
            public double ReferenceLon { get; set; }
        }

        /// <summary>
        /// Offers the captions of the table's columns.
        /// </summary>
        private class ColumnCaptionConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Exclusive: only a listed caption can be chosen, no free text.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // With no DistanceSettings instance or no data source, the list is empty.
                var ds = (context?.Instance as DistanceSettings)?.DataSource;
                if (ds == null)
                    return new StandardValuesCollection(new string[0]);
                // Deleted columns are left out, so they cannot be chosen as a position column.
                return new StandardValuesCollection(ds.Columns.Where(c => !c.Deleted).Select(c => c.Caption).ToArray());
            }
        }
    }
}
