namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// Note that ogc:ExpressionType is an abstract base type. The following types are
    /// substitutable for it: ogc:LiteralType (a string , or other primitive type), Se:
    /// FunctionType (represents a function that returns an expression), ogc:
    /// PropertyNameType (feature attribute), se:InterpolateType (a range of values
    /// that adapt to input data provided), ogc:BinaryOperatorType (represents two
    /// expressions that need to operated on), se:ChangeCaseType (converts an
    /// expression to upper or lower case), se:ConcatenateType (joins two
    /// expressions), se:FormatDateType (takes a string as a date to format into ISO
    /// 8601 format), se:FormatNumberType (changes an expression with a number to a
    /// string), se:RecodeType (like a look up table - one value in the collection is
    /// exchanged for another), se:StringLengthType (220 is an example), se:
    /// StringPositionType (returns the 1st location of a string found within
    /// another), se:SubstringType (returns a portion of the string), se:TrimType (
    /// strips a character off the front or end of the string), sld:MapItemLegendURL (
    /// returns URL of the legend graphic of the map item by Id that contains this
    /// expression)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("expression", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlTypeAttribute("ExpressionType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Add))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BinaryOperatorType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CategorizeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChangeCaseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConcatenateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Div))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormatDateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormatNumberType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FunctionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FunctionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InterpolateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InterpolationPointType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LiteralType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MapItemType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Mul))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyNameType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RecodeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringLengthType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringPositionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Sub))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SubstringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TrimType))]
    public abstract partial class ExpressionType {
    }
}
