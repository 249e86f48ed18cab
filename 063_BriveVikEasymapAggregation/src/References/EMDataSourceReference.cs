using System;
using System.Xml;

using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI.TypeEditors;

namespace BriveVik.Easymap.Aggregation.References
{
    /// <summary>
    /// Zuordnungstabelle des Programms: zusätzlich zur Zuordnungstabelle eine invariante Sicht
    /// darauf (unformatierte Schlüssel, für Tabellenansicht und Austausch), verbunden über
    /// die ReferenceInvariantDatasourceBinding.
    /// </summary>
    public class EMDataSourceReference : DataSourceReference
    {
        private DataSource m_invariantDataSource;
        private string m_invariantFromColumnName;
        private string m_invariantToColumnName;
        private string m_invariantLockColumnName;

        public EMDataSourceReference()
        {
        }

        /// <summary>
        /// Invariante Sicht auf die Zuordnungstabelle (null: keine).
        /// </summary>
        public DataSource InvariantDataSource
        {
            get { return m_invariantDataSource; }
            set
            {
                if (ReferenceEquals(m_invariantDataSource, value))
                    return;
                var old = m_invariantDataSource;
                m_invariantDataSource = value;
                RaisePropertyChanged("InvariantDataSource", old, value);
            }
        }

        public string InvariantFromColumnName
        {
            get { return m_invariantFromColumnName; }
            set
            {
                var old = m_invariantFromColumnName;
                m_invariantFromColumnName = value;
                RaisePropertyChanged("InvariantFromColumnName", old, value);
            }
        }

        public string InvariantToColumnName
        {
            get { return m_invariantToColumnName; }
            set
            {
                var old = m_invariantToColumnName;
                m_invariantToColumnName = value;
                RaisePropertyChanged("InvariantToColumnName", old, value);
            }
        }

        public string InvariantLockColumnName
        {
            get { return m_invariantLockColumnName; }
            set
            {
                var old = m_invariantLockColumnName;
                m_invariantLockColumnName = value;
                RaisePropertyChanged("InvariantLockColumnName", old, value);
            }
        }

        #region Spalten der invarianten Tabelle

        /// <summary>
        /// Richtet eine Spalte der invarianten Tabelle nach ihrer Ausgangsspalte ein. Schlüsselspalten
        /// (isKey) zeigen den Wert unformatiert, also ohne den Typkonverter der Ausgangsspalte.
        /// </summary>
        public static void InitInvariantColumn(Column invariantColumn, string name, Column sourceColumn, bool isKey)
        {
            if (invariantColumn == null)
                throw new ArgumentNullException("invariantColumn");
            // The invariant column has a name and settings of its own (taken from the source
            // column): renaming it, hiding, dropping the converter or the read-only state the
            // factory sets afterwards stay with it and do not reach the reference table's column
            // it reads from (in copy mode an aggregated column that cannot be made writable).
            invariantColumn.HasIdentity = true;
            invariantColumn.HasSettings = true;
            if (sourceColumn != null)
                Column.CopySettings(sourceColumn, invariantColumn, false);
            invariantColumn.Name = name;
            invariantColumn.Hidden = false;
            invariantColumn.Visible = true;
            if (isKey)
            {
                invariantColumn.TypeConverter = null;
                invariantColumn.TypeEditor = null;
            }
        }

        /// <summary>
        /// Die Spalte der Basiselemente zeigt die Schlüssel so, wie sie gespeichert sind.
        /// </summary>
        public static void ApplyReferenceFromConverter(Column column)
        {
            if (column == null)
                return;
            column.TypeConverter = null;
        }

        /// <summary>
        /// Die Spalte der Distrikte zeigt die Schlüssel so, wie sie gespeichert sind; bei
        /// Standortstrukturen ist sie nur lesbar, da Standorte über die Karte zugeordnet werden.
        /// </summary>
        public static void ApplyReferenceToConverter(Column column, AggregationStructure.AggregationStructureTypes structureType)
        {
            if (column == null)
                return;
            column.TypeConverter = null;
            if (structureType == AggregationStructure.AggregationStructureTypes.Locations)
                column.ReadOnly = true;
        }

        /// <summary>
        /// Die Sperrspalte (ushort) wird mit dem Editor für Zuordnungssperren bearbeitet.
        /// </summary>
        public static void ApplyLockConverter(Column column)
        {
            if (column == null)
                return;
            column.TypeEditor = typeof(ReferenceLockStatesEditor);
        }

        #endregion

        #region XML

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            m_invariantFromColumnName = h.GetAttribute("InvariantFromColumn", m_invariantFromColumnName);
            m_invariantToColumnName = h.GetAttribute("InvariantToColumn", m_invariantToColumnName);
            m_invariantLockColumnName = h.GetAttribute("InvariantLockColumn", m_invariantLockColumnName);
            h.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("InvariantFromColumn", m_invariantFromColumnName);
            h.WriteAttributeString("InvariantToColumn", m_invariantToColumnName);
            h.WriteAttributeString("InvariantLockColumn", m_invariantLockColumnName);
            h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        #endregion
    }
}
