/*
 * Represents a single two-dimensional position that serializes as a GeoJSON-style Point, with X
 * and Y kept as plain properties and exchanged with the data contract only through a two-element
 * "coordinates" array. The other geometry types reuse that array form to build their own nested
 * coordinate arrays.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson.Converter;

namespace BriveVik.Services.GeoJson
{
    [TypeConverter(typeof(CoordinateConverter))]
    [DebuggerDisplay("X={X}, Y={Y}, Type={GetType()}")]
    [DataContract]
    public class Coordinate : GeometryBase
    {
        public Coordinate()
        {
            Type = "Point";
        }

        #region XmlAttributes

        /// <summary>
        /// The getter builds a fresh [X, Y] array on each read. The setter maps null to (0, 0) and
        /// throws ArgumentException for any length other than two.
        /// </summary>
        [DataMember(IsRequired = true, Name = "coordinates")]
        public double[] ArrayCoordinates
        {
            get
            {
                double[] coords = {X, Y};
                return coords;
            }
            set
            {
                if (value == null)
                {
                    X = 0;
                    Y = 0;
                    return;
                }

                if (value.Length != 2)
                {
                    throw new ArgumentException();
                }

                X = value[0];
                Y = value[1];
            }
        }

        #endregion

        #region ClrProperties

        [XmlIgnore, IgnoreDataMember]
        public double X { get; set; }

        [XmlIgnore, IgnoreDataMember]
        public double Y { get; set; }

        #endregion
    }
}
