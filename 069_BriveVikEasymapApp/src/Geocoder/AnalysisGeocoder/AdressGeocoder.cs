/*
 * Places each row of an analysis at the address held in its columns. GetPosition reads the address
 * parts from the row through the table's property descriptors, has the document's GeocodeManager
 * geocode them, and turns a result that passes the minimum-quality check into a WGS84 coordinate.
 * Geocode, MeetsMinimumQuality and GetQuality are static and internal, so they take settings and
 * document as arguments instead of instance state. The settings also decide readiness and are
 * stored in the XML as a child element before the base class data.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.GeocoderService.Models.Geocoder;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Projection;
using GeocodeResult = BriveVik.Easymap.App.Geocoder.GeocodeResult;

namespace BriveVik.Easymap.App.Geocoder.AnalysisGeocoder
{
    /// <summary>
    /// Geocoder of an analysis whose rows are placed by their address: the address columns named
    /// in GeocodeSettings are geocoded through the document's GeocodeManager (cached; a row whose
    /// address is still being looked up has no position yet).
    /// </summary>
    public class AdressGeocoder : BaseGeocoder
    {
        private AdressGeocodeSettings m_GeocodeSettings;

        public AdressGeocoder()
        {
            Caption = "AdressGeocoder";
        }

        public AdressGeocodeSettings GeocodeSettings
        {
            get { return m_GeocodeSettings; }
            // The old readiness is captured before the assignment so that RaiseReadyStateChanged
            // can compare it with the new state; setting or clearing the settings can flip Ready.
            set
            {
                bool oldReady = Ready;
                m_GeocodeSettings = value;
                RaiseReadyStateChanged(oldReady);
            }
        }

        public override bool Ready
        {
            // Without settings there are no address columns to read, so the geocoder is never
            // ready then, whatever the base reports.
            get { return base.Ready && m_GeocodeSettings != null; }
        }

        public override IGeoCoordinate GetPosition(ITypedList table, object row)
        {
            // The document is found from the table's data source; when there is none, Geocode
            // returns null and the row gets ErrorCoordinate.Instance.
            EMDocument doc = table.ToDataSource()?.EMDocument(false);
            GeocodeResult result = Geocode(doc, m_GeocodeSettings, table, row);
            if (result == null || result.IsEmpty || !MeetsMinimumQuality(m_GeocodeSettings, result))
                return ErrorCoordinate.Instance;
            // Longitude becomes X and latitude Y, both narrowed to float.
            return new GeoCoordinate(new Drawing.PointF((float)result.Lon, (float)result.Lat), SpatialReference.LatLonWGS84);
        }

        #region Helpers (also used by the matching check)

        /// <summary>
        /// Geocodes the address of one row; null while the address is being looked up or when it
        /// cannot be read.
        /// </summary>
        internal static GeocodeResult Geocode(EMDocument doc, AdressGeocodeSettings settings, ITypedList table, object row)
        {
            // Any missing input yields null, which GetPosition treats like an empty result.
            if (doc?.GeocodeManager == null || settings == null || table == null || row == null)
                return null;
            // Every column lookup below uses this one descriptor collection; a column setting that
            // is empty or matches no descriptor gives a null address part.
            PropertyDescriptorCollection pds = table.GetItemProperties(null);
            string street = GetText(pds, settings.StreetCol, row);
            string hnr = GetText(pds, settings.HNrCol, row);
            string plz = GetText(pds, settings.PlzCol, row);
            string ort = GetText(pds, settings.OrtCol, row);
            string district = GetText(pds, settings.DistrictCol, row);
            string country = GetText(pds, settings.CountryCol, row);
            return doc.GeocodeManager.Geocode(null, street, hnr, plz, ort, district, country, settings.DefaultCountry, settings.Provider);
        }

        private static string GetText(PropertyDescriptorCollection pds, string column, object row)
        {
            if (string.IsNullOrEmpty(column) || pds == null)
                return null;
            // The second argument makes the match by property name ignore case; when nothing
            // matches, the display name is tried in the loop below.
            PropertyDescriptor pd = pds.Find(column, true);
            if (pd == null)
            {
                foreach (PropertyDescriptor p in pds)
                {
                    if (string.Equals(p.DisplayName, column, StringComparison.CurrentCultureIgnoreCase))
                    {
                        pd = p;
                        break;
                    }
                }
            }
            object value = pd?.GetValue(row);
            // Null and DBNull both count as a missing address part.
            if (value == null || value is DBNull)
                return null;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// True when every address part that the settings use reached its minimum quality.
        /// </summary>
        internal static bool MeetsMinimumQuality(AdressGeocodeSettings settings, GeocodeResult result)
        {
            GeocodeResultQuality q = GeocodeResultQuality.FromString(result?.Quality);
            // A result with no parseable quality string, or no settings, is accepted.
            if (settings == null || q == null)
                return true;
            // A part is checked only when its column is set and the part has a score (negative
            // means unscored); for example StreetCol set, street score 60 and MinimumStreetQuality
            // 80 rejects the result. Only street, house number, postal code and city are checked
            // here.
            if (!string.IsNullOrEmpty(settings.StreetCol) && q.Street >= 0 && q.Street < settings.MinimumStreetQuality)
                return false;
            if (!string.IsNullOrEmpty(settings.HNrCol) && q.Housenumber >= 0 && q.Housenumber < settings.MinimumHNrQuality)
                return false;
            if (!string.IsNullOrEmpty(settings.PlzCol) && q.Postal >= 0 && q.Postal < settings.MinimumPlzQuality)
                return false;
            if (!string.IsNullOrEmpty(settings.OrtCol) && q.City >= 0 && q.City < settings.MinimumOrtQuality)
                return false;
            return true;
        }

        /// <summary>
        /// Overall quality of a result in percent: its total, else the mean of its scored parts;
        /// -1 when it has no score.
        /// </summary>
        internal static double GetQuality(GeocodeResult result)
        {
            GeocodeResultQuality q = GeocodeResultQuality.FromString(result?.Quality);
            if (q == null)
                return -1;
            if (q.Total >= 0)
                return q.Total;
            // Example: Postal 90, City 80, Street -1, Housenumber 70 skips the street and gives
            // (90+80+70)/3 = 80; with all four negative the result is -1.
            int sum = 0, n = 0;
            foreach (int part in new[] { q.Postal, q.City, q.Street, q.Housenumber })
            {
                if (part < 0)
                    continue;
                sum += part;
                n++;
            }
            return n == 0 ? -1 : (double)sum / n;
        }

        #endregion

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            rh.AddCustomHandler("GeocodeSettings", r =>
            {
                var settings = new AdressGeocodeSettings();
                settings.ReadXml(r);
                // The field is set directly, so loading raises no ready-state change.
                m_GeocodeSettings = settings;
            });
            rh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            // Without settings the element is left out, and reading then keeps the field
            // unchanged.
            if (m_GeocodeSettings != null)
            {
                writer.WriteStartElement("GeocodeSettings");
                m_GeocodeSettings.WriteXml(writer);
                writer.WriteEndElement();
            }
            wh.WriteBaseClass(base.WriteXml);
        }
    }
}
