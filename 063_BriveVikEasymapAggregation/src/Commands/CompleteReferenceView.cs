using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Vollständige Zuordnungstabelle: die Bausteine einer Struktur mit ihren Zuordnungen zu allen
    /// übergeordneten Ebenen (rekursiv). Sie wird wie eine Distriktarbeitstabelle ohne Sachdaten
    /// aufgebaut und baut sich bei Änderungen der Strukturen selbst neu auf.
    /// </summary>
    public class CompleteReferenceView : DynamicBasisdatenView
    {
        CompleteReferenceViewProperties m_completeReferenceProperties;

        /// <summary>
        /// Parameterless ctor needed for serialization
        /// </summary>
        public CompleteReferenceView()
        {
        }

        public CompleteReferenceView(EMDocument doc) : base(doc, null)
        {
        }

        public new CompleteReferenceViewProperties Properties
        {
            get { return m_completeReferenceProperties; }
            set { SetCompleteReferenceProperties(value, true); }
        }

        /// <summary>
        /// Sets the settings without queuing a rebuild; the caller rebuilds explicitly.
        /// </summary>
        public void SetPropertiesNoRecreate(CompleteReferenceViewProperties properties)
        {
            SetCompleteReferenceProperties(properties, false);
        }

        private void SetCompleteReferenceProperties(CompleteReferenceViewProperties properties, bool doRecreate)
        {
            if (m_completeReferenceProperties == properties)
                return;
            m_completeReferenceProperties = properties;
            SetProperties(ToBasisdatenViewFactoryProperties(properties), doRecreate, false);
        }

        /// <summary>
        /// Only the structure's own data and the assignments of all upper levels, no Sachdaten.
        /// </summary>
        private static BasisdatenViewFactoryProperties ToBasisdatenViewFactoryProperties(CompleteReferenceViewProperties properties)
        {
            if (properties == null)
                return null;
            var p = new BasisdatenViewFactoryProperties();
            p.CreatedForStructureName = properties.StructureName;
            p.InsertZuordnungen = true;
            p.InsertZuordnungenRecursive = true;
            return p;
        }

        /// <summary>
        /// Die übergeordneten Strukturen (ohne Standorte), die direkt auf gs aufbauen.
        /// </summary>
        public static IEnumerable<AggregationStructure> GetObereStrukturen(EMDocument doc, IGeographicStructure gs)
        {
            if (doc == null || gs == null || doc.AggregationStructureManager == null)
                return Enumerable.Empty<AggregationStructure>();
            return StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(gs, doc.AggregationStructureManager.Strukturen));
        }

        /// <summary>
        /// True when no upper structure assigns any element of the structure yet.
        /// </summary>
        public bool IsEmpty()
        {
            var gs = Properties?.GetStruktur(Document);
            if (gs == null)
                return true;

            foreach (AggregationStructure agg in GetObereStrukturen(Document, gs))
            {
                EMDataSourceReference inRef = agg.Reference as EMDataSourceReference;
                if (inRef == null || inRef.InvariantDataSource == null || inRef.InvariantDataSource.Deleted)
                    continue;
                IDataSource ds = inRef.InvariantDataSource.ToDataSource();
                Column toColumn = ds?.Columns[inRef.InvariantToColumnName];
                if (toColumn == null)
                    continue;
                foreach (object row in ds)
                {
                    object v = toColumn[row];
                    if (v != null && !(v is DBNull))
                        return false;
                }
            }
            return true;
        }

        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            h.ReadElements(base.ReadXml);
            // Taken as read, without a rebuild, because loading is not finished at this point.
            SetCompleteReferenceProperties((CompleteReferenceViewProperties)h.Read("CompleteReferenceProperties", m_completeReferenceProperties), false);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var h = new LTXmlWriterHelper(writer);
            h.WriteBaseClass(base.WriteXml);
            h.Write("CompleteReferenceProperties", m_completeReferenceProperties);
        }
    }
}
