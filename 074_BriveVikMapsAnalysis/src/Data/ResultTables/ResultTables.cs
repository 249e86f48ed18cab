using System;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.Xml;
using System.Xml;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Data.Common.Indexing;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Data.ResultTables
{
    /// <summary>
    /// Recordbased table
    /// </summary>
    public class RecordbasedAnalysisTable : ResultTable
    {
        private string m_primaryKey = null;

        /// <summary>
        /// erzeugt eine neue Instanz
        /// </summary>
        public RecordbasedAnalysisTable() { }

        /// <summary>
        /// erzeugt eine neue Instanz
        /// </summary>
        public RecordbasedAnalysisTable(BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis analyse)
            : base(analyse)
        {
        }


        /// <summary>
        /// the recordbased analysis
        /// </summary>
        public BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis RecordbasedAnalysis
        {
            get {
                return (BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis)Analyse; 
            }
        }


        /// <summary>
        /// a value indicating whether Primary Key
        /// </summary>
        public override string[] PrimaryKey
        {
            get
            {
                // Without a primary key this returns an empty array.
                if (m_primaryKey == null)
                    return new string[0];
                return new string[] { m_primaryKey };
            }
            set
            {
                // Null or an empty array clears the key; more than one column is rejected because
                // only one key name is stored.
                if (value == null || value.Length == 0)
                    m_primaryKey = null;
                else if (value.Length == 1)
                    m_primaryKey = value[0];
                else
                    throw new ArgumentException("364860926: Es kann höchstens 1 Primärschlüsselspalte gesetzt werden.");
            }
        }


        /// <summary>
        /// the write xml
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // The key is written as an attribute ahead of the base content, matching the read
            // order in ReadXml.
            helper.WriteAttributeString("RbPrimaryKey", m_primaryKey);
            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        /// <summary>
        /// the read xml
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Keeps the current key when the attribute is missing.
            m_primaryKey = helper.GetAttribute("RbPrimaryKey", m_primaryKey);
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }
    }

    
    /// <summary>
    /// Spezielle Behandlung für die Erstellung von ResultTable für eine Raster- oder Heatmapanalyse
    /// </summary>
    public static class ResultTableHacks
    {
        /// <summary>
        /// Hacker to use the layer-name after creation again
        /// </summary>
        /// <param name="o">the last created analysis-result</param>
        /// <param name="al">layer to use the name from</param>
        public static void HackRenameResultTable(this object o, IAnalysisLayer al)
        {
            ILTComponent componentToRename = o as ILTComponent;
            ILTComponent hackLayer = al as ILTComponent;
            // Does nothing unless both the result and the layer are components with a name.
            if (componentToRename == null || hackLayer == null)
            {
                return;
            }

            componentToRename.Name = hackLayer.Name;
        }
    }


    /// <summary>
    /// the result table
    /// </summary>
    public class ResultTable : DataSource, IAnalysisProperty
    {
        /// <summary>
        /// DataSourceBase
        /// </summary>
        public ResultTable(IAnalysis analyse)
            : this()
        {
            Analyse = analyse;
        }

        /// <summary>
        /// DataSourceBase
        /// </summary>
        public ResultTable()
        {
            // Inner properties are not synchronised; the analysis defines the table instead.
            SyncInnerProperties = false;
        }


        /// <summary>
        /// the analyse
        /// </summary>
        public IAnalysis Analyse
        {
            get;set;
        }

        /// <summary>
        /// a value indicating whether Identity
        /// </summary>
        protected internal override bool HasIdentity
        {
            get { return true; }
        }

        /// <summary>
        /// a value indicating whether Root Identity
        /// </summary>
        public override bool IsRootIdentity
        {
            get { return true; }
        }

        /// <summary>
        /// the add index
        /// </summary>
        public override void AddIndex(PropertyDescriptor property, Type indexType)
        {
            // take control over default generation of spatial indices
            Func<SpatialIndex> creator = null;
            // The logical-layer index takes precedence; the layer-based index is only tried when
            // that helper does not support the analysis.
            if(Indexing.AnalysisSpatialIndexOnLogicalLayerHelper.IsSupported(Analyse))
                creator = () => new SpatialIndex(
                        Indexing.AnalysisSpatialIndexOnLogicalLayerHelper.CreateSpatialIndex(property.Name, this));
            else
            {
                // Only an Analysis whose layer provides virtual children can supply a layer-based
                // spatial index.
                object l = Analyse is Analysis ? ((Analysis)Analyse).AnalyseLayer : null;
                IVirtualChildProvidingLayer vcpl = l as IVirtualChildProvidingLayer;
                if (vcpl != null)
                {
                    creator = () => new SpatialIndex(
                        new BriveVik.Maps.Analysis.Data.Indexing.AnalysisLayerSpatialIndex(property.Name, this, vcpl));
                }
            }

            // Falls back to the default index when no spatial creator applies or the helper did
            // not handle the request.
            if (creator == null || !SpatialIndexHelper.HandleAddSpatialIndex(Index, property, indexType, creator))
                base.AddIndex(property, indexType);
        }

        /// <summary>
        /// the supports index
        /// </summary>
        public override bool SupportsIndex(PropertyDescriptor property, Type indexType)
        {
            // Special spatial indices are supported
            if (indexType == typeof(SpatialIndex))
                return true;

            return base.SupportsIndex(property, indexType);
        }

        /// <summary>
        /// Richtet sich alle angemeldeten Beobachter mit einem <see cref="T:System.ComponentModel.ListChangedType.ItemChanged"/> aus.
        /// </summary>
        /// <param name="rowIndex">Index.</param>
        internal void InformRowChanged(int rowIndex)
        {
            // Tells bound views that one row changed, without a full list reset.
            FireListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, rowIndex));
        }
    }
}
