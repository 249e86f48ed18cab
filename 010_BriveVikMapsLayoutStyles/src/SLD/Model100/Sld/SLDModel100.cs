/*
 * Declares XML-serializable enums for the opengis sld and gml namespaces and the W3C xlink
 * namespace, together with xlink interfaces. XmlSerializer binds each enum through the namespace
 * in its XmlType attribute and matches members case-sensitively. A member that has XmlEnum is
 * written and read as that string, and any other member as its own name. Each xlink link kind has
 * an Attrs interface of scalar members and a Model interface of get-only child collections. The
 * locator, arc and extended Model interfaces type their children as TitleEltType, ResourceType,
 * LocatorType and ArcType.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Sld {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// There is no XmlEnum here, so the XML text must be exactly WFS or WCS, and lower-case wfs
    /// fails. AnonymousType together with XmlRoot lets a lone value serialize as a root Service
    /// element. WFS, listed first, is value 0 and the default.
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

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml {
    #pragma warning disable 1591
    #pragma warning disable 0169

    /// <summary>
    /// Each XmlEnum string is the lower-case member name, so the text unavailable reads as
    /// Unavailable. Any other text, including a different casing, makes XmlSerializer throw an
    /// InvalidOperationException. Inapplicable is value 0 and so is what an unassigned field holds.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DescriptionAttribute("If a bounding shape is not provided for a feature collection, explain why. Allowable v" +
        "alues are: innapplicable - the features do not have geometry unknown - the bound" +
        "ingBox cannot be computed unavailable - there may be a boundingBox but it is not" +
        " divulged missing - there are no features")]
    [global::System.Xml.Serialization.XmlTypeAttribute(TypeName="NullType", Namespace="http://www.opengis.net/gml")]
    public enum NullType {
        
        [global::System.Xml.Serialization.XmlEnumAttribute("inapplicable")]
        Inapplicable,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("unknown")]
        Unknown,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("unavailable")]
        Unavailable,
        
        [global::System.Xml.Serialization.XmlEnumAttribute("missing")]
        Missing,
    }
}

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Xlink {
    #pragma warning disable 1591
    #pragma warning disable 0169
    
    
    /// <summary>
    /// Actuate values keep camel-case XML text such as onRequest. OnLoad is value 0, so an Actuate
    /// that is never assigned reports OnLoad.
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
    /// New is value 0 and None is value 4, so an unassigned Show means New, not None.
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
    /// TypeType is the link kind behind the Type property of all six Attrs interfaces below. Simple
    /// is value 0, matching the DefaultValue declared on ISimpleAttrs.Type.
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
        /// MinLength(1) is a DataAnnotations rule that XmlSerializer does not check, so an empty
        /// role attribute still reads in as an empty string.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }
        
        string Title { get; set; }
        
        string Label { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IResourceModel {
        
        /// <summary>
        /// Arbitrary child content held as raw XmlElement nodes. The interface offers no setter, so
        /// content is added to the collection the getter returns.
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
        /// Free-form child elements of a title, under the same get-only collection rule.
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
        /// Title1 is a get-only list of strings, separate from the TitleEltType list that
        /// ILocatorModel exposes as Title.
        /// </summary>
        System.Collections.ObjectModel.Collection<string> Title1 { get; }
        
        [global::System.ComponentModel.DescriptionAttribute("label is not required, but locators have no particular XLink function if they" +
            " are not labeled.")]
        string Label { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ILocatorModel {
        
        /// <summary>
        /// Title elements of a locator; with no setter, the list is filled in place, never
        /// replaced.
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
        /// Show and Actuate are plain enums with no nullable form, so an arc that sets neither
        /// still reports New and OnLoad.
        /// </summary>
        ShowType Show { get; set; }
        
        ActuateType Actuate { get; set; }
        
        string From { get; set; }
        
        [global::System.ComponentModel.DescriptionAttribute("from and to have default behavior when values are missing")]
        string To { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface IArcModel {
        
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
        /// Titles, resources, locators and arcs live in four separate collections. An extended
        /// link's children are therefore grouped by kind, and their interleaving in the document is
        /// not represented.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<TitleEltType> Title { get; }
        
        global::System.Collections.ObjectModel.Collection<ResourceType> Resource { get; }
        
        global::System.Collections.ObjectModel.Collection<LocatorType> Locator { get; }
        
        global::System.Collections.ObjectModel.Collection<ArcType> Arc { get; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    public partial interface ISimpleAttrs {
        
        /// <summary>
        /// DefaultValue(Simple) names Simple as the default. Simple is also TypeType's value 0, so
        /// a TypeType left unassigned already holds it, and the declared default and the language
        /// default agree.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(TypeType.Simple)]
        TypeType Type { get; set; }
        
        string Href { get; set; }
        
        [global::System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        string Role { get; set; }
        
        /// <summary>
        /// Arcrole carries the same MinLength(1) rule as Role, which XML reading does not check.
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
        /// Arbitrary child elements of a simple link, held as raw XmlElement nodes.
        /// </summary>
        global::System.Collections.ObjectModel.Collection<global::System.Xml.XmlElement> Any { get; }
    }
}
