/*
 * Supplies an abstract string column that reports which element of a chosen GeographicLayer
 * contains each row's point. Subclasses supply the point through GetLatLon. The descriptor
 * projects that point into the layer's area and hit-tests it there. No hit gives DBNull, exactly
 * one gives that element's key as text, and several give the ErrMehrdeutig text. The hit test uses
 * wrapper children when the layer has any and picks from the logical layer otherwise. Setting
 * Layer resets the column and raises PropertyChanged.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Columns;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    [DefaultResourceClass(typeof(CalculatedColumns_Resources))]
    public abstract class LiegtInColumn : CalculatedColumn
    {
        private GeographicLayer m_layer;
        private bool m_bLayerHasTransforms;

        /// <summary>
        /// Null means the row has no usable point; the cell then becomes DBNull.
        /// </summary>
        protected abstract PointF? GetLatLon(object row);

        static LiegtInColumn()
        {
            // Registers the type with the property spec description provider, which the
            // resource-based property attributes below use.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LiegtInColumn));
        }

        public LiegtInColumn() : base(null, CalculatedColumns_Resources.LiegtInDefCaption, typeof(string))
        { }

        public override void Dispose()
        {
            this.PropertyChanged = null;
            base.Dispose();
        }

        private class LiegtInColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
        {
            public LiegtInColumnPropertyDescriptor(LiegtInColumn column, Type rowType) : base(column, rowType)
            {
                m_liegtInColumn = column;
            }

            protected override object GetCalculatedValue(object row)
            {
                // Without a layer that exists and is not deleted, every cell is DBNull.
                if (m_liegtInColumn == null || !m_liegtInColumn.Ready) return System.DBNull.Value;
                var _pt = m_liegtInColumn.GetLatLon(row);
                if (_pt == null) return DBNull.Value;
                PointF fpt = _pt.Value;  //lat,lon
                // Converts the latitude/longitude point into the coordinate space of the layer's
                // geographic area before hit testing.
                fpt = m_liegtInColumn.Layer.GeographicArea.ProjectionObject.Retransform(fpt);
                var _elements = m_liegtInColumn.GetElementsAt(fpt);
                var _enu = _elements.GetEnumerator();
                if (_enu == null || !_enu.MoveNext()) return DBNull.Value;
                var _res = _enu.Current;
                // A second hit makes the answer ambiguous, so the error text replaces any key.
                if (_enu.MoveNext()) return CalculatedColumns_Resources.ErrMehrdeutig;
                return _res.ToString();
            }

            protected override void SetCalculatedValue(object row, object value)
            {
                throw new NotSupportedException();
            }

            private LiegtInColumn m_liegtInColumn;
        }


        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new LiegtInColumnPropertyDescriptor(this, typeof(string));
        }
        /// <summary>
        /// Auswahl der Gebietsebenen, die im Eigenschaftseditor für Layer angeboten werden
        /// </summary>
        public IEnumerable<GeographicLayer> LayerEnumerator
        {
            get;
            set;
        }

        /// <summary>
        /// Layer der Area, in welcher die Abfrage durchgeführt werden wird
        /// </summary>
        [LTPropertyRes("Gebietsebene")]
        [CategoryRes("Bezug")]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
        [WindowlessComponentEnumerator(nameof(LayerEnumerator))]
        [TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicLayer>))]
        public GeographicLayer Layer
        {
            get
            {
                return m_layer;
            }
            set
            {
                // Reassigning the same layer skips the reset and the event.
                if (m_layer == value) return;
                m_layer = value;
                // Map objects that were moved or turned stand as wrapper children of the layer;
                // only then is the hit test done on the displayed children.
                m_bLayerHasTransforms = m_layer != null && m_layer.Childs.Count > 0;
                // Reset runs before PropertyChanged is raised, so listeners see the column already
                // cleared for the new layer.
                Reset();
                RaisePropertyChanged(nameof(Layer));
            }
        }


        /// <summary>
        /// Collects the element keys found at the point; the list can hold zero, one or several
        /// keys.
        /// </summary>
        private IEnumerable GetElementsAt(PointF fpt)
        {
            ArrayList _ar = new ArrayList();
            if (this.m_bLayerHasTransforms)
            {
                foreach (var _c in this.Layer.GetChildsAt(new WindowlessComponents.HitTestArgs(fpt, WindowlessComponents.HitTestAccuracy.High)))
                {
                    // This path expects every child hit to be a MapObjectWrapper; the cast throws
                    // otherwise.
                    var _wrapper = (MapObjectWrapper)_c;
                    _ar.Add(_wrapper.ElementKey);
                }
            }
            else
            {
                // Picking needs a styling context and a measurement source; a dummy context is
                // made just for this pick.
                var _pargs = new PickArgs(fpt, StylingContextExtensions.CreateDummyContext(), this.Layer.GetService<Drawing.IMeasurementGraphicsSource>(), 0.0f);
                foreach (BriveVik.Maps.Providers.ILayerElement _p in this.Layer.LogicalLayer.Pick(_pargs))
                {
                    _ar.Add(_p.Key);
                }
            }
            return _ar;
        }

        protected internal override void Reset()
        {
            base.Reset();
        }

        protected void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only base column data is read; Layer and LayerEnumerator are not restored here.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var _helper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            _helper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// The output matches ReadXml: only base column data is written.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var _helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            _helper.WriteBaseClass(base.WriteXml);
        }

        protected virtual bool Ready
        {
            get
            {
                // Both null and deleted layers count as not ready.
                return !Layer.IsNullOrDeleted();
            }
        }
    }
}
