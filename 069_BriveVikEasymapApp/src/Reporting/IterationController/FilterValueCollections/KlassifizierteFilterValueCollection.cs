/*
 * Turns each class of a stored classification into one report page, supplying the page count, a
 * caption and a filter expression over one column of the data source. It keeps the configured
 * classification and a working copy that is regenerated against the iterated column. The copy is
 * rebuilt lazily in GetCount and stays cached until the classification's Changed event or the data
 * source's ListChanged event clears the valid flag. GetDescription and GetFilterExpression read
 * only the working copy, so GetCount has to run for a data source before they return anything
 * useful. The column name, preferred page count and classification are persisted as XML.
 */
using System;
using static BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.DataFilterIterationController;
using BriveVik.Common.Xml;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Classify;
using System.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.Reporting.IterationController.FilterValueCollections
{
    // Implementation der IterationController.DataFilterIterationController.IFilterValueCollection, die Zwischenklassifizierung
    // im DataSet verwendet
    internal class KlassifizierteFilterValueCollection : IFilterValueCollection, IXmlSerializable
    {
        /// <summary>
        /// Configured classification; serialized, and the template for each rebuild.
        /// </summary>
        private Klassifizierung m_klassifizierung;
        /// <summary>
        /// Working copy regenerated from the data; every count, caption and filter is taken from
        /// it.
        /// </summary>
        private Klassifizierung m_klassifizierungMod;
        /// <summary>
        /// Cleared by either change handler; while set, Update returns immediately.
        /// </summary>
        private bool m_bKlassifizierungModValid;
        private string m_filteredDataSourceColumnName;
        /// <summary>
        /// Remembered so Update can unsubscribe the previous source before subscribing a new one.
        /// </summary>
        private BriveVik.Data.Common.IDataSource m_listenedDataSource;

        public KlassifizierteFilterValueCollection()
        {
            // Default of 4; ReadXml uses 1 when the attribute is missing.
            this.PreferredPageCount = 4;
            m_klassifizierung = new Klassifizierung();
            m_klassifizierungMod = new Klassifizierung();
            m_klassifizierung.GenDiskret(new object[] { }); // erzeuge Dummy
        }

        public Klassifizierung Klassifizierung
        {
            get
            {
                return m_klassifizierung;
            }
        }

        

        public int PreferredPageCount { get; set; }

        /// <summary>
        /// Runs only when the cache is invalid. It resolves the iterated column, copies the
        /// configured classes into the working copy, regenerates them from the column's data unless
        /// the mode is None, and re-subscribes both change events.
        /// </summary>
        private void Update(BriveVik.Data.Common.IDataSource dataSource)
        {
            if (m_bKlassifizierungModValid)    // nur updaten, wenn Klassendefinition oder Datentabelle geändert wird
                return;
            BriveVik.Data.Common.Column face = this.GetIteratedColumn(dataSource);
            if (face == null) return;
            
            // Wenn die iterierte Spalte zur gefilterten Datenstelle zUGreift, so wird die originale iterierte Spalte gewählt.
            if(face.InnerColumn != null)
            {
                // Example: when the iterated column wraps a column whose source's filtered view is
                // this very data source, the inner column is used, so classes are generated from
                // the underlying values rather than through the wrapper.
                IFilteredViewSource fvs = face.InnerColumn.DataSource as IFilteredViewSource;
                if(fvs != null && fvs.GetFilteredView() == dataSource)
                {
                    // Der Inhalt entspricht der Tabelle
                    face = face.InnerColumn;
                }
            }

            // Reset inaktive Klassen
            Classify.KlassifizierungHelper.ClearInaktiveKlassen(m_klassifizierung);

            // The copy happens first, so with GenModes.None the working copy is an unmodified
            // mirror of the configured classes.
            Klassifizierung.CopyInto(m_klassifizierung, this.m_klassifizierungMod);
            if (this.m_klassifizierungMod.LastGenMode != Classify.GenModes.None)
            {
                // erzeuge neue Klassifizierung ohne MinMax-Markierungen
                SavedClassProps ss = new SavedClassProps();
                // Properties captured from the configured classification are reapplied after
                // regeneration, which creates classes over the column's values using
                // PreferredPageCount and the configured generation mode.
                ss.Create(m_klassifizierung);
                this.m_klassifizierungMod.GenWithMode(this.PreferredPageCount, face, m_klassifizierung.LastGenMode);

                ss.Apply(m_klassifizierungMod);
            }

            // Earlier subscriptions are detached before attaching again, so at most one
            // subscription each is live between rebuilds.
            m_klassifizierung.Changed -= new KlassifizierungEventHandler(OnKlassifizierungChanged);
            m_klassifizierung.Changed += new KlassifizierungEventHandler(OnKlassifizierungChanged);
            if (m_listenedDataSource != null)
                m_listenedDataSource.ListChanged -= new ListChangedEventHandler(OnDataSourceForKlassifizierungChanged);
            // The new source is subscribed after the old one is detached, so only the most recent
            // source can invalidate the cache.
            dataSource.ListChanged += new ListChangedEventHandler(OnDataSourceForKlassifizierungChanged);
            m_listenedDataSource = dataSource;

            m_bKlassifizierungModValid = true;
        }

        /// <summary>
        /// The handler detaches itself; the next Update attaches it again.
        /// </summary>
        void OnKlassifizierungChanged(object sender)
        {
            // DS geändert -> f muss neu durchlaufen werden
            m_klassifizierung.Changed -= new KlassifizierungEventHandler(OnKlassifizierungChanged);
            m_bKlassifizierungModValid = false;
        }

        /// <summary>
        /// Detaches from the sending source; the cache is cleared even when the sender is not a
        /// data source.
        /// </summary>
        void OnDataSourceForKlassifizierungChanged(object sender, EventArgs e)
        {
            BriveVik.Data.Common.IDataSource ds = sender as BriveVik.Data.Common.IDataSource;
            TraceHelper.Assert(ds != null, "", false);
            if (ds != null)
            {
                // Klassifizierung geändert -> f muss neu durchlaufen werden
                ds.ListChanged -= new ListChangedEventHandler(OnDataSourceForKlassifizierungChanged);
            }
            m_bKlassifizierungModValid = false;
        }

        public int GetCount(BriveVik.Data.Common.IDataSource dataSource)
        {
            // Rebuilds first if needed, so the count reflects the current data and class
            // definition.
            Update(dataSource);
            return this.m_klassifizierungMod.Klassen.Count;
        }

        /// <summary>
        /// A converter that can produce strings is used; otherwise obj.ToString(), and a null
        /// object or null result becomes an empty string.
        /// </summary>
        private static string ToString(object obj, TypeConverter tc)
        {
            if (tc != null)
            {
                if (tc.CanConvertTo(typeof(string)))
                {
                    return (string)tc.ConvertTo(obj, typeof(string));
                }
            }
            string s = obj == null ? null : obj.ToString();
            if (s == null)
            {
                s = string.Empty;
            }
            return s;
        }

        public string GetDescription(BriveVik.Data.Common.IDataSource dataSource, int n)
        {
            // An out-of-range index or a class without a caption gives an empty string.
            if (n < 0 || n >= this.m_klassifizierungMod.Klassen.Count)
                return string.Empty;

            string s = this.m_klassifizierungMod.Klassen[n].bezeichnung;
            if (s == null)
            {
                return string.Empty;
            }

            TypeConverter tc = (dataSource == null ? null : dataSource.Columns[FilteredDataSourceColumnName]?.TypeConverter);
            Werteklasse klass = this.m_klassifizierungMod.Klassen[n];
            // German macros are first rewritten into the English ones, so both spellings are
            // replaced by the class bounds, formatted with the column's type converter when one
            // exists.
            s = s.Replace(WerteklasseMacroSupport.MacroFromDe, WerteklasseMacroSupport.MacroFromEn);
            s = s.Replace(WerteklasseMacroSupport.MacroToDe, WerteklasseMacroSupport.MacroToEn);
            s = s.Replace(WerteklasseMacroSupport.MacroFromEn, ToString(klass.von, tc));
            s = s.Replace(WerteklasseMacroSupport.MacroToEn, ToString(klass.bis, tc));
            return s;
        }

        public string GetFilterExpression(BriveVik.Data.Common.IDataSource dataSource, int n)
        {
            // Out of range yields the XML literal for false.
            if (n < 0 || n >= this.m_klassifizierungMod.Klassen.Count)
                return System.Xml.XmlConvert.ToString(false);

            Werteklasse klass = this.m_klassifizierungMod.Klassen[n];

            // Three cases: no bounds at all filters for non-empty values; nominal mode or equal
            // bounds give an equality filter on von; any other case gives range comparisons.
            if (klass.von == null && klass.bis == null)
            {
                return string.Format("!IsEmpty([{0}])", FilteredDataSourceColumnName);
            }
            else if ((this.m_klassifizierungMod.LastGenMode == GenModes.Nominal)
                || (klass.von != null && klass.von.CompareTo(klass.bis) == 0))
            {
                // isEmpty-Filter durch die Gleich-Filter.
                return TableFilter.GetEqualsFilterExpression(dataSource, this.FilteredDataSourceColumnName, klass.von, false);
            }
            else
            {
                // The range is half-open. Example: von 10 and bis 20 give a ">=" 10 test joined by
                // " && " with a "<" 20 test, so 20 belongs to the next class; a missing bound
                // leaves just the other comparison.
                string f1 = klass.von == null ? null : GetVergleichExpression(dataSource, ">=", klass.von);
                string f2 = klass.bis == null ? null : GetVergleichExpression(dataSource, "<", klass.bis);

                if (f1 == null) return f2;
                if (f2 == null) return f1;
                return string.Format("{0} && {1}", f1, f2);
            }
        }

        private string GetVergleichExpression(BriveVik.Data.Common.IDataSource dataSource, string op, object wert)
        {
            // When the column is missing, a dummy column built from the name and value lets the
            // expression still be formatted.
            BriveVik.Data.Common.Column col = dataSource == null ? null : dataSource.Columns[FilteredDataSourceColumnName];
            if (col == null)
            {
                col = TableFilter.GetDummyColumn(FilteredDataSourceColumnName, wert);

                TraceHelper.Assert(false, false);
            }
            return FilterRow.GetFormattedExpressionText(col, wert, op);
        }

        private BriveVik.Data.Common.Column GetIteratedColumn(BriveVik.Data.Common.IDataSource dataSource)
        {
            // A null data source or a missing column yields null, which makes IsValid false.
            if (dataSource == null) return null;
            return dataSource.Columns[FilteredDataSourceColumnName];
        }

        public bool IsValid(BriveVik.Data.Common.IDataSource dataSource)
        {
            return GetIteratedColumn(dataSource) != null;
        }

        public string FilteredDataSourceColumnName
        {
            get { return this.m_filteredDataSourceColumnName; }
            set { this.m_filteredDataSourceColumnName = value; }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes are read before the child elements. The deserialized classification replaces
        /// m_klassifizierung, with the current one passed as the fallback.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper ext = new LTXmlReaderHelper(reader);

            FilteredDataSourceColumnName = ext.GetAttribute("FilteredDataSourceColumnName", FilteredDataSourceColumnName);
            PreferredPageCount = ext.GetAttribute("PreferredPageCount", 1);

            ext.ReadElements(null);

            this.m_klassifizierung = (Classify.Klassifizierung)ext.Read("Klassifizierung", this.Klassifizierung);
        }

        public void WriteXml(XmlWriter writer)
        {
            // The attribute and element names match the ones ReadXml looks for.
            LTXmlWriterHelper ext = new LTXmlWriterHelper(writer);
                ext.WriteAttributeString("FilteredDataSourceColumnName", FilteredDataSourceColumnName);
                ext.WriteAttributeString("PreferredPageCount", PreferredPageCount);
                ext.WriteBaseClass(null);

                ext.Write("Klassifizierung", Klassifizierung, null);
        }
        #endregion
    }
}
