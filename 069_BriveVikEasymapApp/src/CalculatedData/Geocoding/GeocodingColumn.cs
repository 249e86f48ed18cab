/*
 * Computes one coordinate, latitude or longitude, per data row by geocoding an address built from
 * the configured postal code, town and street columns. Columns work in pairs and share a static
 * in-memory result dictionary keyed by Address, so both columns of a pair can use one lookup per
 * address. An optional database cache keyed by the address hash is checked before that dictionary.
 * A nested property descriptor exposes the value read-only. A nested editor shows a property
 * dialog for the first column, copies its address settings to the partner, records undo and
 * recalculates all rows when settings changed. Subclasses supply the geocoder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Collections;
using BriveVik.Data.Common.Columns.Editor;
using System.Collections.Generic;
using BriveVik.Undo;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common.Serialization;
using BriveVik.Maps.Analysis;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Common.Controls;
using BriveVik.Geometry;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Maps.Providers.Geocoding;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using PointF = System.Drawing.PointF;

namespace BriveVik.Easymap.App.CalculatedData.Geocoding
{
    /// <summary>
    /// Abstract base; subclasses choose the geocoding service through CreateGeocoder, which is
    /// called lazily and called again after InvalidateGeocoder.
    /// </summary>
    public abstract class GeocodingColumn : CalculatedColumn, ICalculatedColumnEditor
    {
        private IAdressGeocoder m_geocoder = null;
        private string m_country = null;
        private string m_plzColumn = null;
        private string m_townColumn = null;
        private string m_streetColumn = null;
        private LatLon m_latLon = LatLon.Lat;

        /// <summary>
        /// Temporary partner link set by the editor while its dialog is open; it takes priority
        /// over lookup by SecondColumnName.
        /// </summary>
        protected GeocodingColumn m_TmpSecondColumn = null;

        protected abstract IAdressGeocoder CreateGeocoder();

        /// <summary>
        /// Shared by every instance and every data source. CalcValue and ReadXml fill it, and
        /// CalcValue and WriteXml read it. A stored empty array means the address was looked up
        /// without a result.
        /// </summary>
        private static Dictionary<Address, GeocodeResult[]> s_results = new Dictionary<Address, GeocodeResult[]>();

        static GeocodingColumn()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeocodingColumn));
        }

        /// <summary>
        /// Starts without a name or data source and with a string row type; the factory overwrites
        /// this caption.
        /// </summary>
        public GeocodingColumn()
            : base(null, null, typeof(string))
        {
            Caption = "Lat 1";
        }

        public GeocodingColumn(string caption)
            : base(caption, typeof(string))
        {
        }

        /// <summary>
        /// Drops the current geocoder so the next Geocoder access builds a new one through
        /// CreateGeocoder.
        /// </summary>
        protected void InvalidateGeocoder()
        {
            m_geocoder = null;
        }

        private bool m_bUseCache = true;

        /// <summary>
        /// Created on first use. If CreateGeocoder throws, the error is traced, null is returned,
        /// and creation is tried again on the next access.
        /// </summary>
        private IAdressGeocoder Geocoder
        {
            get
            {
                if (m_geocoder == null)
                {
                    try
                    {
                        m_geocoder = CreateGeocoder();
                    }
                    catch (Exception e)
                    {
                        TraceHelper.TraceError(e, true);
                    }
                }
                return m_geocoder;
            }
        }

        public virtual string Country
        {
            get
            {
                return m_country;
            }
            set
            {
                m_country = value;
            }
        }

        [Category("Datenbezug")]
        [LTProperty("PLZ", "", Order = 10)]
        [TypeConverter(typeof(BriveVik.Data.Common.Converter.ColumnTypeConverter))]
        public string PLZColumn
        {
            get
            {
                return m_plzColumn;
            }
            set
            {
                m_plzColumn = value;
            }
        }

        [Category("Datenbezug")]
        [LTProperty("Ort", "", Order = 11)]
        [TypeConverter(typeof(BriveVik.Data.Common.Converter.ColumnTypeConverter))]
        public string TownColumn
        {
            get
            {
                return m_townColumn;
            }
            set
            {
                m_townColumn = value;
            }
        }

        [Category("Datenbezug")]
        [LTProperty("Straße", "", Order = 12)]
        [TypeConverter(typeof(BriveVik.Data.Common.Converter.ColumnTypeConverter))]
        public string StreetColumn
        {
            get
            {
                return m_streetColumn;
            }
            set
            {
                m_streetColumn = value;
            }
        }

        public LatLon LatLon
        {
            get
            {
                return m_latLon;
            }
            set
            {
                m_latLon = value;
            }
        }

        public string SecondColumnName
        {
            get;
            set;
        }

        /// <summary>
        /// Resolution order is the temporary link first, then the column named SecondColumnName in
        /// this column's data source. The cast throws if that column is not a GeocodingColumn.
        /// Returns null when there is neither a name nor a data source.
        /// </summary>
        protected GeocodingColumn SecondColumn
        {
            get
            {
                if (m_TmpSecondColumn != null)
                {
                    return m_TmpSecondColumn;
                }
                else if (!string.IsNullOrEmpty(SecondColumnName) && DataSource != null)
                {
                    return (GeocodingColumn)DataSource.Columns[SecondColumnName];
                }
                return null;
            }
            set
            {
                m_TmpSecondColumn = value;
            }
        }

        /// <summary>
        /// Lookup order is the database cache by address hash (only with UseCache), then the static
        /// dictionary, then the geocoder. A missing geocoder, any exception or a result count other
        /// than one yields null, so an address with, say, two matches gives no value.
        /// </summary>
        internal double? CalcValue(DataSourceRow r)
        {
            if (Geocoder == null)
            {
                return null;
            }
            try
            {
                Address a = GetAddress(r);

                GeocodeResult[] grs = null;
                bool bFound = false;

                // The database cache is keyed by the address hash alone, not by the full address.
                int nHash = a.GetHashCode();
                if (UseCache)
                {
                    PointF pt = GeocodingCache.GetGeocodeResult(nHash, out bFound);

                    if (bFound)
                    {
                        // A stored empty point (0,0) marks an address known to have no result; it
                        // becomes an empty array, so the method returns null.
                        if (pt.IsEmpty)
                        {
                            grs = new GeocodeResult[0];
                        }
                        else
                        {
                            grs = new GeocodeResult[] { new GeocodeResult(pt) };
                        }
                    }
                }

                if (grs == null)
                {
                    grs = CacheLookup(a);
                }

                // Reached only when neither cache had the address, since a database hit always
                // sets grs.
                if (grs == null && !bFound)
                {
                    grs = Geocoder.Geocode(a);
                }

                // Every result, empty ones included, goes into the dictionary, so the partner
                // column and later rows with an equal address skip the geocoder.
                AddToCache(a, grs);

                if (grs.Length == 1)
                {
                    // One result serves both columns of a pair; LatLon picks which coordinate this
                    // column returns.
                    return (LatLon == LatLon.Lat ? grs[0].Lat : grs[0].Lon);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A column that is unset or absent from the data source leaves that address field unset. A
        /// null cell gives a null field, and any other value gives its ToString text. Country comes
        /// from the property, not from the row.
        /// </summary>
        protected virtual Address GetAddress(DataSourceRow r)
        {
            Address a = new Address();
            if (m_country != null)
            {
                a.CountryCode = m_country;
            }
            if (m_plzColumn != null && DataSource.Columns.Contains(m_plzColumn))
            {
                object o = r[m_plzColumn];
                a.PostalCode = (o == null ? null : o.ToString());
            }
            if (m_townColumn != null && DataSource.Columns.Contains(m_townColumn))
            {
                object o = r[m_townColumn];
                a.Town = (o == null ? null : o.ToString());
            }
            if (m_streetColumn != null && DataSource.Columns.Contains(m_streetColumn))
            {
                object o = r[m_streetColumn];
                a.Street = (o == null ? null : o.ToString());
            }
            return a;
        }

        /// <summary>
        /// Compares only the settings that decide the result, leaving out SecondColumnName and
        /// UseCache; the editor uses it to tell whether the dialog changed anything.
        /// </summary>
        public virtual bool Test(object obj)
        {
            GeocodingColumn gcX = obj as GeocodingColumn;
            if (gcX == null)
            {
                return false;
            }
            if (LatLon != gcX.LatLon) return false;
            if (Country != gcX.Country) return false;
            if (PLZColumn != gcX.PLZColumn) return false;
            if (TownColumn != gcX.TownColumn) return false;
            if (StreetColumn != gcX.StreetColumn) return false;
            return true;
        }

        public bool UseCache
        {
            get
            {
                return m_bUseCache;
            }
            set
            {
                m_bUseCache = value;
            }
        }

        private void AddToCache(Address a, GeocodeResult[] grs)
        {
            // Overwrites any earlier entry for an equal address.
            s_results[a] = grs;
        }

        private GeocodeResult[] CacheLookup(Address a)
        {
            GeocodeResult[] grs;
            if (s_results.TryGetValue(a, out grs))
            {
                return grs;
            }
            return null;
        }

        /// <summary>
        /// A missing attribute falls back to the current value, except LatLon, which comes from
        /// GetEnumValue. Base content is read before the results cache.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper lrHelper = new LTXmlReaderHelper(reader);
            SecondColumnName = lrHelper.GetAttribute("SecondColumnName", SecondColumnName);
            StreetColumn = lrHelper.GetAttribute("ColStreet", StreetColumn);
            TownColumn = lrHelper.GetAttribute("ColTown", TownColumn);
            PLZColumn = lrHelper.GetAttribute("ColPlz", PLZColumn);
            LatLon = lrHelper.GetEnumValue<LatLon>("LatLon");
            UseCache = lrHelper.GetAttribute("UseCache", UseCache);

            lrHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));

            // Only the latitude column of a pair carries the serialized cache, matching WriteXml;
            // its entries merge into the shared dictionary and overwrite equal addresses.
            if (UseCache && LatLon == LatLon.Lat)
            {
                NotifyingDictionary<Address, SerializableList<GeocodeResult>> dict = (NotifyingDictionary<Address, SerializableList<GeocodeResult>>)lrHelper.Read("ResultsCache", null);
                foreach (Address a in dict.Keys)
                {
                    s_results[a] = ((List<GeocodeResult>)dict[a]).ToArray();
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper lwHelper = new LTXmlWriterHelper(writer);
            lwHelper.WriteAttributeString("SecondColumnName", SecondColumnName);
            lwHelper.WriteAttributeString("ColStreet", StreetColumn);
            lwHelper.WriteAttributeString("ColTown", TownColumn);
            lwHelper.WriteAttributeString("ColPlz", PLZColumn);
            lwHelper.WriteEnumValue("LatLon", LatLon);
            lwHelper.WriteAttributeString("UseCache", UseCache);

            lwHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

            // Writes only dictionary entries for the addresses of this data source's current rows;
            // rows never calculated contribute nothing.
            if (UseCache && LatLon == LatLon.Lat)
            {
                NotifyingDictionary<Address, SerializableList<GeocodeResult>> dict = new NotifyingDictionary<Address, SerializableList<GeocodeResult>>();
                foreach (DataSourceRow r in DataSource.Rows)
                {
                    Address a;
                    GeocodeResult[] grs = CacheLookup(a = GetAddress(r));
                    if (grs != null)
                    {
                        SerializableList<GeocodeResult> sl = new SerializableList<GeocodeResult>();
                        sl.AddRange(grs);
                        dict[a] = sl;
                    }
                }
                lwHelper.Write("ResultsCache", dict);
            }
        }

        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new GeocodingColumnPropertyDescriptor(this, RowType);
        }

        protected internal override PropertyDescriptor InnerPropertyDescriptor
        {
            get
            {
                return null;
            }
        }

        public bool CanGetCalculatedColumnEditor()
        {
            return true;
        }

        /// <summary>
        /// Pairs this column with the partner named by SecondColumnName; this column is edited
        /// directly and the partner receives copied settings.
        /// </summary>
        public object GetCalculatedColumnEditor()
        {
            GeocodingColumn gc2 = (GeocodingColumn)this.DataSource.Columns[this.SecondColumnName];
            return new GeocodingColumnEditor(this, gc2);
        }

        public class GeocodingColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
        {
            public GeocodingColumnPropertyDescriptor(GeocodingColumn column, Type rowType)
                : base(column, rowType)
            {
            }
            /// <summary>
            /// Errors escaping CalcValue are recorded through SetCurrentError and reported as
            /// DBNull, while a null from CalcValue is returned as it is.
            /// </summary>
            protected override object GetCalculatedValue(object row)
            {
                try
                {
                    return ((GeocodingColumn)Column).CalcValue(row as DataSourceRow);
                }
                catch (Exception e)
                {
                    SetCurrentError(e.Message);
                }
                return DBNull.Value;
            }

            /// <summary>
            /// Calculated values are read-only, so any write throws.
            /// </summary>
            protected override void SetCalculatedValue(object row, object value)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies only the three address column names from src into this column; Country and LatLon
        /// stay unchanged.
        /// </summary>
        protected virtual void CopySettingsFromSecondColumn(GeocodingColumn src)
        {
            this.StreetColumn = src.StreetColumn;
            this.TownColumn = src.TownColumn;
            this.PLZColumn = src.PLZColumn;
        }

        internal class GeocodingColumnEditor : EMCalculatedColumnEditor
        {
            private GeocodingColumn m_ColumnY;

            public GeocodingColumnEditor(GeocodingColumn columnX, GeocodingColumn columnY)
                : base(columnX)
            {
                m_ColumnY = columnY;
            }

            /// <summary>
            /// Runs after the dialog is accepted. The partner receives the first column's address
            /// columns, then both temporary links are cleared so SecondColumn falls back to lookup
            /// by name.
            /// </summary>
            private void ApplySettingsToSecondColumn()
            {
                if (m_ColumnY == null) return;

                GeocodingColumn gcX = (GeocodingColumn)Column;

                m_ColumnY.CopySettingsFromSecondColumn(gcX);

                gcX.SecondColumn = null;
                m_ColumnY.SecondColumn = null;
            }

            public override bool Edit(IWin32Window wnd)
            {

                GeocodingColumn gcX = (GeocodingColumn)Column;
                GeocodingColumn gcY = m_ColumnY;

                // Links the pair both ways while the dialog is open, so SecondColumn resolves to
                // the partner without relying on SecondColumnName.
                gcX.SecondColumn = gcY;
                if (gcY != null) gcY.SecondColumn = gcX;

                BriveVik.Easymap.App.Doc.EMDocument doc = ((IDataManagerProperty)gcX.DataSource).DataManager.Document;
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog pd
                    = new BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog();
                pd.SelectedObject = gcX;
                pd.ConstantHeader = true;
                pd.Title = "Geokodierung_Titel";
                pd.Caption = "Geokodierung_Caption";
                pd.Description = "Geokodierung_Description";

                // Undo entries for both columns are recorded before the dialog so the whole edit
                // reverts as one step. Cancelling drops the container, and EndContainer runs in
                // either case through finally.
                doc.UndoManager.BeginContainer(string.Format(CalculatedData_Resources.Bearbeiten, this.Column.Caption), null);
                try
                {
                    doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(Column));
                    if (gcY != null)
                    {
                        doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(gcY));
                    }
                    // Snapshot of the settings before editing, compared afterwards with Test.
                    GeocodingColumn gc = SerializationBasedClone.CloneBySerialization<GeocodingColumn>(gcX);
                    if (pd.ShowDialog(wnd) != DialogResult.OK)
                    {
                        doc.UndoManager.CancelCurrentContainer();
                        return false;
                    }
                    this.ApplySettingsToSecondColumn();
                    // When settings changed, every row is calculated once for both columns, which
                    // fills the caches; the returned values are discarded.
                    if (!gc.Test(gcX))
                    {
                        int nCount = 0;
                        foreach (DataSourceRow r in gcX.DataSource.Rows)
                        {
                            int t1 = Environment.TickCount;
                            gcX.PropertyDescriptor.GetValue(r);
                            int t2 = Environment.TickCount;
                            if (gcY != null) gcY.PropertyDescriptor.GetValue(r);
                            nCount++;
                        }
                    }
                }
                finally
                {
                    doc.UndoManager.EndContainer();
                }
                this.Invalidate();
                return true;
            }

        };
    }
}
