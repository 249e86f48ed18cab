/*
 * Supplies a double column that asks a geocoder component for each row's position, converts it to
 * WGS84 latitude/longitude and returns one coordinate, chosen by Output. When no geocoder is set,
 * or the position is missing or invalid, the cell is DBNull. XML persistence writes Output, then
 * the base column data, then the geocoder. ReadXml reads them back in that same order.
 */
using BriveVik.Common.Conversion;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.TypeConverter;
using System;
using System.ComponentModel;

using System.Xml;
using System.Xml.Serialization;
using Xml = BriveVik.Common.Xml;
using IXmlSerializable = System.Xml.Serialization.IXmlSerializable;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    public class GeocoderResultColumn : CalculatedColumn
    {
        /// <summary>
        /// The column starts with no name, the caption "Geokodierung" and type double.
        /// </summary>
        public GeocoderResultColumn() : base(null, "Geokodierung", typeof(double))
        {}

        public override void Dispose()
        {
            // Drops all PropertyChanged subscribers before the base releases its resources.
            this.PropertyChanged = null;
            base.Dispose();
        }

        public IGeocoderComponent Geocoder
        {
            get
            {
                return m_geocoder;
            }

            set
            {
                m_geocoder = value;
                RaisePropertyChanged("Geocoder");
            }
        }

        public OutputOptions Output { get; set; }

        public enum OutputOptions
        {
            Lat,
            Lon,
        }

        /// <summary>
        /// Lat returns Y; any other value, including Lon, returns X. For a point with X 8.5 and Y
        /// 47.3, Lat gives 47.3 and Lon gives 8.5.
        /// </summary>
        protected float GetResultValue(Drawing.PointF fpt)
        {
            switch(Output)
            {
                case OutputOptions.Lat:
                    return fpt.Y;
                default:
                    return fpt.X;
            }
        }

        /// <summary>
        /// A geocoder is the only requirement for computing values.
        /// </summary>
        protected bool Ready
        {
            get
            {
                return Geocoder != null;
            }
        }


        private IGeocoderComponent m_geocoder;

        protected void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private class GeocoderResultPropertyDescriptor : CalculatedColumnPropertyDescriptor
        {
            public GeocoderResultPropertyDescriptor(GeocoderResultColumn column, Type rowType) : base(column, rowType)
            {
                this.m_geocoderResultColumn = column;
            }

            protected override object GetCalculatedValue(object row)
            {
                if (m_geocoderResultColumn == null || !m_geocoderResultColumn.Ready) return DBNull.Value;
                // Asks the geocoder for the position, using the column's data source and the row.
                var _coord = m_geocoderResultColumn.Geocoder.GetPosition(m_geocoderResultColumn.DataSource, row);
                if (_coord == null || !_coord.IsValid()) return DBNull.Value;
                // Converts whatever projection the position has into WGS84 before picking a
                // coordinate, so results are always degrees.
                var _llat = _coord.ToPoint(Projection.SpatialReference.LatLonWGS84);
                return (double)m_geocoderResultColumn.GetResultValue(_llat);
            }

            protected override void SetCalculatedValue(object row, object value)
            {
                throw new NotSupportedException();
            }

            private GeocoderResultColumn m_geocoderResultColumn;
        }

        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new GeocoderResultPropertyDescriptor(this, typeof(double));
        }

        public override void ReadXml(XmlReader reader)
        {
            Xml.LTXmlReaderHelper _helper = new Xml.LTXmlReaderHelper(reader);
            // Output is read before the base elements, which matches the order that WriteXml uses.
            Output = _helper.GetEnumValue<OutputOptions>(nameof(Output));
            _helper.ReadElements(base.ReadXml);
            // If the element is absent or not a geocoder component, Geocoder becomes null.
            Geocoder = _helper.Read("Geocoder", null) as Recordbased.Geocoder.IGeocoderComponent;
        }

        public override void WriteXml(XmlWriter writer)
        {
            Xml.LTXmlWriterHelper _helper = new Xml.LTXmlWriterHelper(writer);
            _helper.WriteEnumValue(nameof(Output), Output);
            _helper.WriteBaseClass(base.WriteXml);
            // A null geocoder writes nothing, and reading the column back then yields null again.
            if(Geocoder!=null) _helper.Write("Geocoder", Geocoder);
        }
    }
}
