/*
 * Provides a pair of double columns that show, and can edit, the longitude or latitude of each
 * analysis object's symbol. A row is mapped to an object index, and that object's virtual child on
 * the analysis layer supplies the symbol pivot. The pivot is projected from the map projection to
 * WGS84 for display and projected back when a value is written. Objects without a virtual child
 * show their default position but cannot be moved. Map-based and record-based subclasses supply
 * the analysis, layer, projection and row-to-index mapping, and CreateFor picks between them.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.Design;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public abstract class MovedSymbolPositionColumn : CalculatedColumn
    {
        public enum KoordinateModi { X, Y }

        protected abstract IAnalysis GetAnalyse();
        protected abstract IAnalysisLayer GetAnalyseLayer();
        protected abstract IGeoCoordinate GetDefaultPosition(int objectId);

        protected abstract bool CanMoveObjects();
        protected abstract Projection.Projection GetProjectionToWgs84();

        protected abstract int GetObjectIndex(object row);

        /// <summary>
        /// Leaves Name and Caption unset; only the KoordinateModi overload assigns them. Both
        /// overloads install the degree converter for display.
        /// </summary>
        public MovedSymbolPositionColumn() : base(null, null, typeof(double))
        {
            this.HasSettings = true;
            this.HasIdentity = true;
            this.ReadOnly = true;
            this.TypeConverter = ResultTableColumnsHelper.GetGradConverter(); 
        }

        public MovedSymbolPositionColumn(KoordinateModi km) : this()
        {
            this.Koordinate = km;
            // Gives names such as "__MovedSymbolPosition_X" or "__MovedSymbolPosition_Y", so the
            // two coordinate columns of one table stay distinct.
            this.Name = "__MovedSymbolPosition_" + km.ToString();
            if (km == KoordinateModi.X)
                Caption = ResultTables_Resources.Lon_Moved;
            else
                Caption = ResultTables_Resources.Lat_Moved;
        }

        /// <summary>
        /// Drops the cached projection so that it is built again from the current analysis after
        /// the list changes.
        /// </summary>
        protected override void ResetList()
        {
            base.ResetList();
            m_proj = null;
        }

        public KoordinateModi Koordinate { get; set; }

        /// <summary>
        /// Returns null for any analysis that is neither map-based nor record-based, so callers
        /// must check the result.
        /// </summary>
        public static MovedSymbolPositionColumn CreateFor(IAnalysis a, KoordinateModi km)
        {
            if (a is MapBasedAnalysis)
                return new MovedSymbolPositionColumnMapbased(km);
            else if (a is RecordbasedAnalysis)
                return new MovedSymbolPositionColumnRecordbased(km);
            return null;
        }

        /// <summary>
        /// Picks the one coordinate this column represents, widened from float to double.
        /// </summary>
        internal double ToValue(PointF pt)
        {
            return this.Koordinate == KoordinateModi.X ? pt.X : pt.Y;
        }

        /// <summary>
        /// Replaces only the coordinate this column edits and leaves the other one as it was.
        /// </summary>
        internal void SetValue(ref PointF pt, float f)
        {
            if (this.Koordinate == KoordinateModi.X)
                pt.X = (float)f;
            else
                pt.Y = (float)f;
        }

        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new MovedSymbolPositionColumnPropertyDescriptor(this);
        }


        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            // Reads the coordinate mode from an attribute, keeping the current value when the
            // attribute is absent, and then hands the child elements to the base class.
            Koordinate = h.GetEnumValue<KoordinateModi>("Koordinate", Koordinate);
            h.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteEnumValue("Koordinate", Koordinate);
            h.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// The setter discards every assignment, so the constructor's ReadOnly = true has no
        /// effect. Editability depends only on CanMoveObjects, which both subclasses answer with
        /// true.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return !CanMoveObjects();
            }
            set
            {
            }
        }

        internal int GetObjectIndexExtl(object row)
        {
            return GetObjectIndex(row);
        }

        /// <summary>
        /// The projection from map coordinates to WGS84, built on first use. A null result is not
        /// cached, so building it is retried on every call.
        /// </summary>
        private Projection.Projection m_proj = null;
        private Projection.Projection GetProjectionToWgs84Cached()
        {
            if (m_proj == null)
                m_proj = GetProjectionToWgs84();
            return m_proj;
        }

        /// <summary>
        /// When the object has no virtual child, its default position converted to WGS84 is
        /// returned instead; an invalid default gives null. Otherwise the pivot of the child's
        /// location is projected to WGS84. Without a projection, the pivot is used unchanged.
        /// </summary>
        internal PointF? GetPoint(int objectId)
        {
            IAnalysis a = GetAnalyse();
            if (a == null)
                return null;
            IVirtualChildProvidingLayer vcpl = GetAnalyseLayer() as IVirtualChildProvidingLayer;
            if (vcpl == null)
                return null;
            IVirtualChild c = vcpl.GetVChild(objectId);
            if (c == null)
            {
                IGeoCoordinate gc = GetDefaultPosition(objectId);
                if (gc == null || !gc.IsValid())
                    return null;
                return gc.ToPoint(SpatialReference.LatLonWGS84);
            }
            ParallelogramF l = c.Location;
            if (l == null || l.IsEmpty())
                return null;
            PointF pt = l.Pivot;
            if (GetProjectionToWgs84Cached() != null)
                pt = GetProjectionToWgs84Cached().Transform(pt);
            return pt;
        }


        /// <summary>
        /// Unlike GetPoint, this has no fallback: an object without a virtual child, or one with an
        /// empty location, cannot be moved, and false is returned.
        /// </summary>
        internal bool SetPoint(int objectId, PointF pt)
        {
            IAnalysis a = GetAnalyse();
            if (a == null)
                return false;
            IVirtualChildProvidingLayer vcpl = GetAnalyseLayer() as IVirtualChildProvidingLayer;
            if (vcpl == null)
                return false;
            IVirtualChild c = vcpl.GetVChild(objectId);
            if (c == null)
                return false;
            ParallelogramF l = c.Location;
            if (l == null || l.IsEmpty())
                return false;
            // Works on a copy, sets its pivot, and assigns the copy back, so that the change goes
            // through the child's Location setter instead of mutating the shared instance.
            l = l.CloneTyped();
            // Converts the WGS84 point back into map coordinates, reversing the transformation in
            // GetPoint.
            if (GetProjectionToWgs84Cached() != null)
                pt = GetProjectionToWgs84Cached().Retransform(pt);
            l.Pivot = pt;
            c.Location = l;
            return true;
        }

    }

    public class MovedSymbolPositionColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
    {
        public MovedSymbolPositionColumnPropertyDescriptor(CalculatedColumn c)
            : base(c, typeof(double))
        {
        }

        private MovedSymbolPositionColumn MovedSymbolPositionColumn
        {
            get { return Column as MovedSymbolPositionColumn; }
        }

        private int GetObjectIndex(object row)
        {
            return MovedSymbolPositionColumn.GetObjectIndexExtl(row);
        }

        /// <summary>
        /// A negative index, a missing point or a missing column all yield DBNull.
        /// </summary>
        protected override object GetCalculatedValue(object row)
        {
            MovedSymbolPositionColumn mspc = MovedSymbolPositionColumn;
            if (mspc == null)
                return DBNull.Value;
            int idx = GetObjectIndex(row);
            if (idx < 0)
                return DBNull.Value;
            PointF? pt = mspc.GetPoint(idx);
            if (pt == null)
                return DBNull.Value;
            double d = mspc.ToValue(pt.Value);
            return d; 
        }


        /// <summary>
        /// Read-modify-write: the current point is fetched so that only one coordinate changes. For
        /// example, with a pivot at (8.5, 47.3) and a Y column, writing 47.4 moves it to (8.5,
        /// 47.4). Values that cannot be converted to double are ignored.
        /// </summary>
        protected override void SetCalculatedValue(object row, object value)
        {
            double d;
            if (!LTConvert.TryToDouble(value, out d))
                return;
            MovedSymbolPositionColumn mspc = MovedSymbolPositionColumn;
            if (mspc == null)
                return;
            int idx = GetObjectIndex(row);
            if (idx < 0)
                return;
            PointF? pt = mspc.GetPoint(idx);
            if (pt == null)
                return;
            PointF pto = pt.Value;

            mspc.SetValue(ref pto, (float)d);
            mspc.SetPoint(idx, pto);
        }

    }

    public class MovedSymbolPositionColumnMapbased : MovedSymbolPositionColumn
    {
        public MovedSymbolPositionColumnMapbased()
        { }
        public MovedSymbolPositionColumnMapbased(KoordinateModi km) : base(km)
        {
        }


        protected override IAnalysis GetAnalyse()
        {
            MapBasedAnalysisTable t = DataSource as MapBasedAnalysisTable;
            if (t != null)
                return t.MapBasedAnalyse;
            return null;
        }

        protected override IAnalysisLayer GetAnalyseLayer()
        {
            MapBasedAnalysis t = (MapBasedAnalysis)GetAnalyse();
            if (t != null)
                return t.AnalyseLayer as IAnalysisLayer;
            return null;
        }

        protected override IGeoCoordinate GetDefaultPosition(int objectId)
        {
            ILayerBoundPointAnalysis t = GetAnalyse() as ILayerBoundPointAnalysis;
            if (t == null)
                return null;
            return t.ObjectPosition(objectId);
        }

        protected override bool CanMoveObjects()
        {
            return true;
        }

        /// <summary>
        /// Any exception, such as a missing layer, logical layer or physical map along the chain,
        /// gives null, and no projection is applied.
        /// </summary>
        protected override Projection.Projection GetProjectionToWgs84()
        {
            MapBasedAnalysis mba = (MapBasedAnalysis)GetAnalyse();
            try
            {
                return mba == null ? null : new Projection.Projection(
                    mba.Layer.LogicalLayer.PhysicalLayer.PhysicalMap.ProjectionSettings, SpatialReference.LatLonWGS84);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Caches the descriptor of the table's "Key" column; ResetList clears it.
        /// </summary>
        private PropertyDescriptor _KeyColumn = null;

        protected override void ResetList()
        {
            base.ResetList();
            _KeyColumn = null;
        }

        /// <summary>
        /// The row's Key value is looked up among the logical layer's elements, and the element's
        /// index becomes the object index. An unknown key gives -1.
        /// </summary>
        protected override int GetObjectIndex(object row)
        {
            if (_KeyColumn == null)
            {
                _KeyColumn = DataSource.Columns["Key"].PropertyDescriptor;
            }
            object o = _KeyColumn.GetValue(row);
            ILayerElement le = ((MapBasedAnalysis)GetAnalyse()).Layer.LogicalLayer.Elements[o];
            if (le == null)
                return -1;
            return (int)le.Index;
        }
    }

    public class MovedSymbolPositionColumnRecordbased : MovedSymbolPositionColumn
    {
        public MovedSymbolPositionColumnRecordbased()
        { }
        public MovedSymbolPositionColumnRecordbased(KoordinateModi km) : base(km)
        {
        }


        protected override IAnalysis GetAnalyse()
        {
            RecordbasedAnalysisTable t = DataSource as RecordbasedAnalysisTable;
            if (t != null)
                return t.RecordbasedAnalysis;
            return null;
        }

        protected override IAnalysisLayer GetAnalyseLayer()
        {
            RecordbasedAnalysis t = (RecordbasedAnalysis)GetAnalyse();
            if (t != null)
                return t.AnalyseLayer as IAnalysisLayer;
            return null;
        }

        protected override IGeoCoordinate GetDefaultPosition(int objectId)
        {
            ILayerBoundPointAnalysis t = GetAnalyse() as ILayerBoundPointAnalysis;
            if (t == null)
                return null;
            return t.ObjectPosition(objectId);
        }

        protected override bool CanMoveObjects()
        {
            return true;
        }

        protected override Projection.Projection GetProjectionToWgs84()
        {
            RecordbasedAnalysis rba = (RecordbasedAnalysis)GetAnalyse();
            try
            {
                return rba == null ? null : new Projection.Projection(
                    rba.Map.ProjectionSettings, SpatialReference.LatLonWGS84);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Record-based objects are indexed directly by the row's internal index, and a
        /// non-DataSourceRow gives -1.
        /// </summary>
        protected override int GetObjectIndex(object row)
        {
            DataSourceRow r = row as DataSourceRow;
            if (r == null)
                return -1;
            return r.InternalRowIndex;
        }
    }
}
