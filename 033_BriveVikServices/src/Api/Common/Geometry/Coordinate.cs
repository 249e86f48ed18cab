/*
 * A two-dimensional point whose X and Y are hidden from serializers and exposed only as a
 * two-element coordinates array; the constructor fixes its type tag to Point.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Common.Geometry;

[DataContract]
[DebuggerDisplay("X={X}, Y={Y}, Type={GetType()}")]
public class Coordinate : GeometryBase
{
    public Coordinate()
    {
        Type = "Point";
    }

    [XmlIgnore]
    [IgnoreDataMember]
    public double X { get; set; }

    [XmlIgnore]
    [IgnoreDataMember]
    public double Y { get; set; }

    [DataMember(IsRequired = true, Name = "coordinates")]
    public double[]? ArrayCoordinates
    {
        // return a deep copy
        get =>
            new[] { X, Y };
        set
        {
            // A null array resets the point to 0,0 instead of failing; any length other than two
            // throws.
            if (value == null)
            {
                X = 0;
                Y = 0;
                return;
            }

            if (value.Length != 2)
                throw new ArgumentException();

            X = value[0];
            Y = value[1];
        }
    }
}
