/*
 * Declares XML-serializable enums for the opengis sld, ogc, se and gml namespaces, plus xlink
 * enums and interfaces in the W3C xlink namespace. XmlSerializer binds each enum through its
 * XmlType namespace and matches members case-sensitively, against an XmlEnum string where there is
 * one and against the member name otherwise; unmatched text throws InvalidOperationException. The
 * ogc enums name comparison operators, spatial operators, geometry operands and sort order, and
 * the se enums carry symbology settings such as interpolation mode and overlap behaviour. Each
 * xlink link kind pairs an Attrs interface of scalar members with a Model interface of get-only
 * child collections.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Sld {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// Member names double as the XML text, so only XML, INIMAGE and BLANK parse. XML is value 0
    /// and thus the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="ExceptionsType", Namespace="http://www.opengis.net/sld")]
    public enum ExceptionsType {
        
        XML,
        
        INIMAGE,
        
        BLANK,
    }
    
    /// <summary>
    /// OwsTypeType is the lower-case twin of Service below. The text wfs reads as Wfs here, but
    /// Service accepts only WFS, so a string that parses into one of the two enums fails in the
    /// other.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="owsTypeType", Namespace="http://www.opengis.net/sld")]
    public enum OwsTypeType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("wfs")]
        Wfs,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("wcs")]
        Wcs,
    }
    
    /// <summary>
    /// AnonymousType and XmlRoot let a bare value serialize as a root Service element whose text is
    /// the member name, WFS or WCS.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="Service", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute("Service", Namespace="http://www.opengis.net/sld")]
    public enum Service {
        
        WFS,
        
        WCS,
    }
}

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Xlink {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// Actuate values in the xlink namespace, written as camel-case XML text. OnLoad is value 0, so
    /// an unassigned Actuate reports OnLoad.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="actuateType", Namespace="http://www.w3.org/1999/xlink")]
    public enum ActuateType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("onLoad")]
        OnLoad,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("onRequest")]
        OnRequest,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("other")]
        Other,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("none")]
        None,
    }
    
    /// <summary>
    /// New is value 0 and None is value 4. Show has no nullable form, so an arc or simple link that
    /// never sets it reports New.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="showType", Namespace="http://www.w3.org/1999/xlink")]
    public enum ShowType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("new")]
        New,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("replace")]
        Replace,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("embed")]
        Embed,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("other")]
        Other,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("none")]
        None,
    }
    
    /// <summary>
    /// TypeType is the link kind used by the Type property of all six Attrs interfaces below;
    /// Simple, value 0, is the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="typeType", Namespace="http://www.w3.org/1999/xlink")]
    public enum TypeType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("simple")]
        Simple,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("extended")]
        Extended,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("title")]
        Title,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("resource")]
        Resource,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("locator")]
        Locator,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("arc")]
        Arc,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IResourceAttrs {
        
        TypeType Type { get; set; }
        
        /// <summary>
        /// MinLength(1) is a DataAnnotations rule that XmlSerializer does not apply, so an empty
        /// role attribute reads into an empty Role without complaint.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }
        
        string Title { get; set; }
        
        string Label { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IResourceModel {
        
        /// <summary>
        /// Raw child XmlElement nodes in a collection with no setter. Content can only be added to
        /// the instance the getter returns.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<global::System.Xml.XmlElement> Any { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ITitleAttrs {
        
        TypeType Type { get; set; }
        
        [global::System.ComponentModel.DescriptionAttribute("xml:lang is not required, but provides much of the motivation for title eleme" +
            "nts in addition to attributes, and so is provided here for convenience.")]
        string Lang { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ITitleModel {
        
        /// <summary>
        /// Free-form title content, under the same get-only collection rule as the resource
        /// content.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<global::System.Xml.XmlElement> Any { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ILocatorAttrs {
        
        TypeType Type { get; set; }
        
        string Href { get; set; }
        
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }

        /// <summary>
        /// Get-only string list kept apart from ILocatorModel.Title, which holds TitleEltType
        /// elements.
        /// </summary>
        System.Collections.ObjectModel.Collection<string> Title1 { get; }
        
        [global::System.ComponentModel.DescriptionAttribute("label is not required, but locators have no particular XLink function if they" +
            " are not labeled.")]
        string Label { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ILocatorModel {
        
        /// <summary>
        /// Locator title elements; with no setter, the list is filled in place.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<TitleEltType> Title { get; }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IArcAttrs {
        
        TypeType Type { get; set; }
        
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Arcrole { get; set; }

        System.Collections.ObjectModel.Collection<string> Title1 { get; }
        
        /// <summary>
        /// Show and Actuate are non-nullable, so an arc that assigns neither reports New and
        /// OnLoad, the zero members of their enums.
        /// </summary>
        ShowType Show { get; set; }
        
        ActuateType Actuate { get; set; }
        
        string From { get; set; }
        
        [global::System.ComponentModel.DescriptionAttribute("from and to have default behavior when values are missing")]
        string To { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IArcModel {
        
        /// <summary>
        /// Arc title elements, filled in place like the locator's.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<TitleEltType> Title { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IExtendedAttrs {
        
        TypeType Type { get; set; }
        
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }

        System.Collections.ObjectModel.Collection<string> Title1 { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IExtendedModel {
        
        /// <summary>
        /// Four separate get-only collections group an extended link's children by kind. The order
        /// in which titles, resources, locators and arcs interleave in the document is therefore
        /// not kept.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<TitleEltType> Title { get; }
        
        global::System.Collections.ObjectModel.Collection<ResourceType> Resource { get; }
        
        global::System.Collections.ObjectModel.Collection<LocatorType> Locator { get; }
        
        global::System.Collections.ObjectModel.Collection<ArcType> Arc { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ISimpleAttrs {
        
        /// <summary>
        /// DefaultValue(Simple) marks Simple as the default. Because Simple is also value 0 of
        /// TypeType, a Type that is never assigned already equals it.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(TypeType.Simple)]
        TypeType Type { get; set; }
        
        string Href { get; set; }
        
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }
        
        /// <summary>
        /// Arcrole shares Role's MinLength(1) rule, which is not checked during XML reading.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Arcrole { get; set; }
        
        string Title { get; set; }
        
        ShowType Show { get; set; }
        
        ActuateType Actuate { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ISimpleModel {
        
        /// <summary>
        /// Arbitrary child elements of a simple link, held as XmlElement nodes.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<global::System.Xml.XmlElement> Any { get; }
    }
}

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// Nine comparison operator names with no XmlEnum, so the XML text must match a member name
    /// exactly, for example LessThanEqualTo. LessThan is value 0 and therefore the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="ComparisonOperatorType", Namespace="http://www.opengis.net/ogc")]
    public enum ComparisonOperatorType {
        
        LessThan,
        
        GreaterThan,
        
        LessThanEqualTo,
        
        GreaterThanEqualTo,
        
        EqualTo,
        
        NotEqualTo,
        
        Like,
        
        Between,
        
        NullCheck,
    }
    
    /// <summary>
    /// Each XmlEnum string carries the literal gml: prefix, and XmlSerializer compares enum text as
    /// plain strings. So gml:Point reads as GmlColonPoint, while a document that uses another
    /// prefix, such as g:Point, matches no member and fails to deserialize.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="GeometryOperandType", Namespace="http://www.opengis.net/ogc")]
    public enum GeometryOperandType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Envelope")]
        GmlColonEnvelope,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Point")]
        GmlColonPoint,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:LineString")]
        GmlColonLineString,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Polygon")]
        GmlColonPolygon,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:ArcByCenterPoint")]
        GmlColonArcByCenterPoint,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:CircleByCenterPoint")]
        GmlColonCircleByCenterPoint,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Arc")]
        GmlColonArc,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Circle")]
        GmlColonCircle,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:ArcByBulge")]
        GmlColonArcByBulge,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Bezier")]
        GmlColonBezier,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Clothoid")]
        GmlColonClothoid,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:CubicSpline")]
        GmlColonCubicSpline,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Geodesic")]
        GmlColonGeodesic,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:OffsetCurve")]
        GmlColonOffsetCurve,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Triangle")]
        GmlColonTriangle,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:PolyhedralSurface")]
        GmlColonPolyhedralSurface,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:TriangulatedSurface")]
        GmlColonTriangulatedSurface,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Tin")]
        GmlColonTin,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("gml:Solid")]
        GmlColonSolid,
    }
    
    /// <summary>
    /// DESC is declared first, so it is value 0, and an unassigned sort order means descending
    /// rather than ascending.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="SortOrderType", Namespace="http://www.opengis.net/ogc")]
    public enum SortOrderType {
        
        DESC,
        
        ASC,
    }
    
    /// <summary>
    /// Eleven spatial operator names are used verbatim as XML text, running from BBOX at value 0 to
    /// DWithin at value 10.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="SpatialOperatorNameType", Namespace="http://www.opengis.net/ogc")]
    public enum SpatialOperatorNameType {
        
        BBOX,
        
        Equals,
        
        Disjoint,
        
        Intersects,
        
        Touches,
        
        Crosses,
        
        Within,
        
        Contains,
        
        Overlaps,
        
        Beyond,
        
        DWithin,
    }
}

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// Case-change direction, written in XML as camel-case toUpper and toLower; ToUpper is value 0
    /// and the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="directionType", Namespace="http://www.opengis.net/se")]
    public enum DirectionType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("toUpper")]
        ToUpper,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("toLower")]
        ToLower,
    }
    
    /// <summary>
    /// Inline content encoding, written in lower case as xml or base64. AnonymousType marks it as
    /// declared inline within another schema type rather than as a named type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="InlineContentTypeEncoding", Namespace="http://www.opengis.net/se", AnonymousType=true)]
    public enum InlineContentTypeEncoding {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("xml")]
        Xml,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("base64")]
        Base64,
    }
    
    /// <summary>
    /// Method values numeric and color, in lower case in XML; Numeric is the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="MethodType", Namespace="http://www.opengis.net/se")]
    public enum MethodType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("numeric")]
        Numeric,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("color")]
        Color,
    }
    
    /// <summary>
    /// Mode values linear, cosine and cubic, in lower case in XML; Linear is value 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="ModeType", Namespace="http://www.opengis.net/se")]
    public enum ModeType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("linear")]
        Linear,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("cosine")]
        Cosine,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("cubic")]
        Cubic,
    }
    
    /// <summary>
    /// The upper-case, underscored member names such as LATEST_ON_TOP are themselves the XML text.
    /// XmlRoot also lets a bare value serialize as its own OverlapBehavior element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="OverlapBehavior", Namespace="http://www.opengis.net/se", AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute("OverlapBehavior", Namespace="http://www.opengis.net/se")]
    public enum OverlapBehavior {
        
        LATEST_ON_TOP,
        
        EARLIEST_ON_TOP,
        
        AVERAGE,
        
        RANDOM,
    }
    
    /// <summary>
    /// Written as frontToBack and backToFront in XML; FrontToBack is value 0 and the default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="searchDirectionType", Namespace="http://www.opengis.net/se")]
    public enum SearchDirectionType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("frontToBack")]
        FrontToBack,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("backToFront")]
        BackToFront,
    }
    
    /// <summary>
    /// Written as leading, trailing or both in XML; Leading is value 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="stripOffPositionType", Namespace="http://www.opengis.net/se")]
    public enum StripOffPositionType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("leading")]
        Leading,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("trailing")]
        Trailing,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("both")]
        Both,
    }
    
    /// <summary>
    /// Members map to the text succeeding and preceding. Succeeding is value 0, so an unassigned
    /// field means succeeding.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="ThreshholdsBelongToType", Namespace="http://www.opengis.net/se")]
    public enum ThreshholdsBelongToType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("succeeding")]
        Succeeding,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("preceding")]
        Preceding,
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DescriptionAttribute("The \"VersionType\" merely restricts the version string that may be used with XM" +
        "L documents based on this schema.")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="VersionType", Namespace="http://www.opengis.net/se")]
    [global::System.Xml.Serialization.XmlRootAttribute("VersionType", Namespace="http://www.opengis.net/se")]
    public enum VersionType {
        
        /// <summary>
        /// Item1Period1Period0 is the only member and maps to the text 1.1.0, so a document
        /// carrying any other version string fails to deserialize.
        /// </summary>
        [global::System.Xml.Serialization.XmlEnumAttribute("1.1.0")]
        Item1Period1Period0,
    }
}

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Gml {
    #pragma warning disable 1591
    #pragma warning disable 0169

    /// <summary>
    /// Item_ maps to the text - and Plus to +. Item_ is value 0, so an unassigned SignType reads as
    /// - rather than +.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DescriptionAttribute("Utility type used in various places - e.g. to indicate the direction of topologic" +
        "al objects; \"+\" for forwards, or \"-\" for backwards.")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="SignType", Namespace="http://www.opengis.net/gml")]
    public enum SignType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("-")]
        Item_,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("+")]
        Plus,
    }
}
