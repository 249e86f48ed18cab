namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml {
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("pointMember", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("PointMemberType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("Restricts the geometry member to being a Point instance.")]
    public partial class PointMemberType : GeometryAssociationType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("lineStringMember", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("LineStringMemberType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("Restricts the geometry member to being a LineString instance.")]
    public partial class LineStringMemberType : GeometryAssociationType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("polygonMember", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("PolygonMemberType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("Restricts the geometry member to being a Polygon instance.")]
    public partial class PolygonMemberType : GeometryAssociationType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InnerBoundaryIs))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OuterBoundaryIs))]
    [System.Xml.Serialization.XmlTypeAttribute("LinearRingMemberType", Namespace="http://www.opengis.net/gml")]
    public partial class LinearRingMemberType : GeometryAssociationType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Point", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("PointType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A Point is defined by a single coordinate tuple.")]
    public partial class PointType : AbstractGeometryType {

        private CoordType coordField;

        private CoordinatesType coordinatesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coord")]
        public CoordType Coord {
            get {
                return this.coordField;
            }
            set {
                this.coordField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coordinates")]
        public CoordinatesType Coordinates {
            get {
                return this.coordinatesField;
            }
            set {
                this.coordinatesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LineString", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("LineStringType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A LineString is defined by two or more coordinate tuples, with linear interpolation bet" +
        "ween them.")]
    public partial class LineStringType : AbstractGeometryType {

        private System.Collections.ObjectModel.Collection<CoordType> _coord;

        private CoordinatesType coordinatesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coord")]
        public System.Collections.ObjectModel.Collection<CoordType> Coord {
            get => _coord;
            private set => _coord = value as System.Collections.ObjectModel.Collection<CoordType>;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool CoordSpecified {
            get {
                return this.Coord.Count != 0;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coordinates")]
        public CoordinatesType Coordinates {
            get {
                return this.coordinatesField;
            }
            set {
                this.coordinatesField = value;
            }
        }
        
        public LineStringType() {
            _coord = new System.Collections.ObjectModel.Collection<CoordType>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LinearRing", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("LinearRingType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A LinearRing is defined by four or more coordinate tuples, with linear interpolatio" +
        "n between them; the first and last coordinates must be coincident.")]
    public partial class LinearRingType : AbstractGeometryType {
        private System.Collections.ObjectModel.Collection<CoordType> _coord;

        private CoordinatesType coordinatesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coord")]
        public System.Collections.ObjectModel.Collection<CoordType> Coord {
            get => _coord;
            private set => _coord = value as System.Collections.ObjectModel.Collection<CoordType>;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool CoordSpecified {
            get {
                return this.Coord.Count != 0;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("coordinates")]
        public CoordinatesType Coordinates {
            get {
                return this.coordinatesField;
            }
            set {
                this.coordinatesField = value;
            }
        }

        public LinearRingType() {
            _coord = new System.Collections.ObjectModel.Collection<CoordType>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Polygon", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("PolygonType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A Polygon is defined by an outer boundary and zero or more inner boundaries which are " +
        "in turn defined by LinearRings.")]
    public partial class PolygonType : AbstractGeometryType {

        private LinearRingMemberType outerBoundaryIsField;

        private System.Collections.ObjectModel.Collection<LinearRingMemberType> _innerBoundaryIs;

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.Required()]
        [System.Xml.Serialization.XmlElementAttribute("outerBoundaryIs")]
        public LinearRingMemberType OuterBoundaryIs {
            get => outerBoundaryIsField;
            set => outerBoundaryIsField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("innerBoundaryIs")]
        public System.Collections.ObjectModel.Collection<LinearRingMemberType> InnerBoundaryIs {
            get => _innerBoundaryIs;
            private set => _innerBoundaryIs = value as System.Collections.ObjectModel.Collection<LinearRingMemberType>;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool InnerBoundaryIsSpecified {
            get {
                return this.InnerBoundaryIs.Count != 0;
            }
        }

        public PolygonType() {
            _innerBoundaryIs = new System.Collections.ObjectModel.Collection<LinearRingMemberType>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(_GeometryCollection))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiGeometry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiLineStringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPointType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPolygonType))]
    [System.Xml.Serialization.XmlTypeAttribute("GeometryCollectionType", Namespace="http://www.opengis.net/gml")]
    public partial class GeometryCollectionType : AbstractGeometryCollectionBaseType {
        private System.Collections.ObjectModel.Collection<GeometryAssociationType> _geometryMember;

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.Required()]
        [System.Xml.Serialization.XmlElementAttribute("pointMember", Type=typeof(PointMemberType), Namespace="http://www.opengis.net/gml")]
        [System.Xml.Serialization.XmlElementAttribute("lineStringMember", Type=typeof(LineStringMemberType), Namespace="http://www.opengis.net/gml")]
        [System.Xml.Serialization.XmlElementAttribute("polygonMember", Type=typeof(PolygonMemberType), Namespace="http://www.opengis.net/gml")]
        [System.Xml.Serialization.XmlElementAttribute("geometryMember")]
        public System.Collections.ObjectModel.Collection<GeometryAssociationType> GeometryMember {
            get => _geometryMember;
            private set => _geometryMember = value as System.Collections.ObjectModel.Collection<GeometryAssociationType>;
        }

        public GeometryCollectionType() {
            _geometryMember = new System.Collections.ObjectModel.Collection<GeometryAssociationType>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MultiPoint", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("MultiPointType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A MultiPoint is defined by one or more Points, referenced through pointMember eleme" +
        "nts.")]
    public partial class MultiPointType : GeometryCollectionType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MultiLineString", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("MultiLineStringType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A MultiLineString is defined by one or more LineStrings, referenced through lineString" +
        "Member elements.")]
    public partial class MultiLineStringType : GeometryCollectionType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MultiPolygon", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlTypeAttribute("MultiPolygonType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A MultiPolygon is defined by one or more Polygons, referenced through polygonMember " +
        "elements.")]
    public partial class MultiPolygonType : GeometryCollectionType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("geometryMember", Namespace="http://www.opengis.net/gml")]
    public partial class GeometryMember : GeometryAssociationType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("innerBoundaryIs", Namespace="http://www.opengis.net/gml")]
    public partial class InnerBoundaryIs : LinearRingMemberType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("outerBoundaryIs", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("Restricts the outer or inner boundary of a polygon instance to being a LinearRing.")]
    public partial class OuterBoundaryIs : LinearRingMemberType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MultiGeometry", Namespace="http://www.opengis.net/gml")]
    public partial class MultiGeometry : GeometryCollectionType {
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("_GeometryCollection", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("A geometry collection must include one or more geometries, referenced through geometr" +
        "yMember elements. User-defined geometry collections that accept GML geometry cla" +
        "sses as members must instantiate--or derive from--this type.")]
    public partial class _GeometryCollection : GeometryCollectionType {
    }
}
