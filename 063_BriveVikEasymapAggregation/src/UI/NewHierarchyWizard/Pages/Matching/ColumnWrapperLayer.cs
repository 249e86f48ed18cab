/*
 * Presents the distinct values of one data column as a logical map layer, so the column can be
 * handled wherever layer elements are expected. The constructor collects the column's distinct
 * values into an index-to-key mapper, whose positions become element indices. An optional second
 * column supplies a display name per key, kept in a list parallel to those indices. Lookups by
 * index or key build a fresh lightweight element from the mapper and the name list on each call.
 * Enumeration and the list-source view go through those same lookups. The layer reports no
 * physical layer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Projection;
using BriveVik.Common;
using BriveVik.Geometry;
using BriveVik.Data.Common.Indexing;


namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Matching
{
    public partial class ColumnWrapperLayer : ILogicalLayer, IGeographicStructure, IRectBound, IXmlSerializable, ICloneable, ISimpleMaskable, IPickSupport, IDisposable, ILayerElements, IEnumerable, IListSource
    {
        /// <summary>
        /// Maps element index to column value and back, comparing keys with the general key
        /// comparer. Its Count is the layer's element count.
        /// </summary>
        IndexToKeyMapper m_indexToKeyMapper = new IndexToKeyMapper(BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance);

        Column m_column; Column m_nameColumn;
        /// <summary>
        /// Names indexed like the mapper's keys. Stays null when no name column is given, and
        /// IndexToName then yields empty strings.
        /// </summary>
        List<string> m_names;
        public ColumnWrapperLayer(Column column)
        {
            m_column = column;
            // Distinct keeps first-occurrence order, so column values [5, 3, 5, 7] give keys 5, 3,
            // 7 at indices 0, 1, 2. Duplicates are removed with default object equality before the
            // mapper sees them.
            foreach (var k in m_column.Cast<object>().Distinct())
                m_indexToKeyMapper.AddKey(k);
        }
        public ColumnWrapperLayer(Column column, Column nameColumn) : this(column)
        {
            m_nameColumn = nameColumn;
            if(m_nameColumn != null)
            {
                m_names = new List<string>(m_indexToKeyMapper.Count);
                for(int i=0;i<m_indexToKeyMapper.Count;i++)
                {
                    // Finds a row whose key column holds this key and reads the name column from
                    // that same row. This keeps name i aligned with mapper index i.
                    int n = column.DataSource.Find(m_column, m_indexToKeyMapper[i]);
                    string name = string.Empty;
                    // A key not found or a null value in the name column gets an empty name.
                    if (n >= 0)
                        name = Convert.ToString(m_nameColumn.PropertyDescriptor.GetValue(m_nameColumn.DataSource[n]));
                    m_names.Add(name);
                }
            }
        }

        /// <summary>
        /// Element handed out by the layer's indexers. It holds only the values set on it and is
        /// not stored by the layer, so changes made to an instance are lost on the next lookup.
        /// </summary>
        class ColumnWrapperElement : ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport, INameProperty
        {
            public ColumnWrapperElement()
            {
                PartiallyVisible = true;
            }

            #region ILayerElement Members

            public event InvalidationHandler Invalidated;
            public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

            public object Key { get; set; }
            public string Name { get; set; }
            public uint Index { get; set; }
            public ILogicalLayer Layer { get; set; }
            public PointF RepresentativePoint { get; set; }
            public bool CanDelete { get; set; }
            public bool Deleted { get; set; }
            public bool PartiallyVisible { get; internal set; }

            #endregion

            #region IRectBound Members

            public BriveVik.Drawing.RectangleF ParentPlacement
            { get;  set; }

            #endregion

            #region IOutputBoundsSupport Members

            /// <summary>
            /// Output bounds are simply the placement rectangle; args is not consulted.
            /// </summary>
            public RectangleF GetOutputBounds(Maps.Providers.SpecialSupports.OutputBoundsArgs args)
            {
                return ParentPlacement;
            }

            #endregion

            PolyPolygonF m_shape;
            public BriveVik.Geometry.PolyPolygonF Shape
            {
                get { return m_shape == null ? null : m_shape.CloneTyped(); }
                set { m_shape = value; }
            }
        }


        #region ILayerElements Members

        public ILayerElements Elements
        {
            get { return this; }
        }

#endregion

#region IGeographicStructure Members

        public Type KeyType
        {
            get { return m_column.DataType; }
        }

        /// <summary>
        /// Eine Spalte hat keinen physischen Layer.
        /// </summary>
        public IPhysicalLayer PhysicalLayer
        {
            get { return null; }
        }

        /// <summary>
        /// Die Elemente heißen wie die Spalte.
        /// </summary>
        public string GetEntityName(EntityNameArgs args)
        {
            return m_column.Caption;
        }

#endregion

        #region ILogicalLayer Members

        public object IndexToKey(uint n)
        {
            return m_indexToKeyMapper.IndexToKey((int)n);
        }

        public string IndexToName(uint n)
        {
            // Indices past the end, and a layer without a name column, both give an empty name
            // rather than throwing.
            if (n < 0 || m_names == null || n >= m_names.Count)
                return string.Empty;
            return m_names[(int)n];
        }

        #endregion

#region IOutputBoundsSupport Members

        public BriveVik.Drawing.RectangleF ParentPlacement
        { get; set; }

        public RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return ParentPlacement;
        }

#endregion

#region ILayerElements Members


        LayerElementsRanges ILayerElements.Range
        {
            get { return LayerElementsRanges.Local; }
        }

#endregion

        #region ILayerElements Members

        public ILayerElement this[uint n]
        {
            get
            {
                // Indices at or beyond Count give null. Each call builds a new element, so two
                // lookups of the same index return distinct objects. Layer, shape and placement
                // are left unset on them.
                if (n >= m_indexToKeyMapper.Count)
                    return null;

                var t = new ColumnWrapperElement();
                t.Index = n;
                t.Key = IndexToKey(n);
                t.Name = IndexToName(n);
                return t;
            }
        }

        public ILayerElement this[object key]
        {
            get
            {
                // A key unknown to the mapper gives a negative index and therefore null.
                int n = m_indexToKeyMapper.KeyToIndex(key);
                if (n >= 0)
                    return ((ILayerElements)this)[(uint)n];
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Yields elements in index order through the uint indexer, so the order follows the
            // column's first occurrences.
            for (uint i = 0; i < Count; i++)
                yield return ((ILayerElements)this)[i];
        }
        #endregion

#region ILogicalLayer Members

        public ILayerElements Pick(PickArgs args)
        {
            return null;
        }

#endregion

#region ILayer Members

        public bool UseZoomdependentDetails { get; set; }

        public event InvalidationHandler Invalidated;

        public Type ElementType
        { get; set; }

        /// <summary>
        /// Number of distinct column values, which bounds every index accepted by the indexers.
        /// </summary>
        public uint Count
        {
            get { return (uint)m_indexToKeyMapper.Count; }
        }
        public Guid UniqueID
        { get; set; }

        public Guid FamilyID
        { get; set; }

        public int PreferredZOrderBlock
        { get; set; }

#endregion

#region ILayer Members


        public void Draw(DrawArgs dh) { }

#endregion

#region IDrawable Members


        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

#endregion
      
#region IDistrictsLayer Members

        public BriveVik.Projection.SpatialReference ProjectionSettings
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

#endregion

#region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        { }

        public void WriteXml(XmlWriter writer)
        { }

#endregion

#region ICloneable Members

        public object Clone()
        {
            return null;
        }

#endregion

#region ISimpleMaskable Members

        public IMask Mask { get; set; }

#endregion

        #region IDisposable Members

        /// <summary>
        /// Drops all subscribers of the three events, so the layer keeps no references to handlers
        /// after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            ChildComponentPropertyChanged = null;
            ComponentPropertyChanged = null;
            Invalidated = null;
        }

        #endregion

        #region IListSource Members

        BriveVik.Maps.Providers.Data.LogicalLayerDataSource _ds;
        /// <summary>
        /// The data source view is created on the first request and cached. Later calls return the
        /// same instance, and its columns are generated only once.
        /// </summary>
        IList IListSource.GetList()
        {
            if (_ds != null)
                return _ds;

            _ds = new Maps.Providers.Data.LogicalLayerDataSource(this);
            _ds.AutoGenerateColumns();
            return _ds;
        }

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        #endregion

    }
}
