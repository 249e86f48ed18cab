// Stand-in for the model interfaces of Microsoft.Data.Edm (the entity data model of OData versions 1-3):
// the members the OData provider reads.
using System.Collections.Generic;

namespace Microsoft.Data.Edm
{
    public enum EdmSchemaElementKind { None, TypeDefinition, Function, ValueTerm, EntityContainer }

    public enum EdmContainerElementKind { None, EntitySet, FunctionImport }

    public enum EdmPropertyKind { None, Structural, Navigation }

    public enum EdmTypeKind { None, Primitive, Entity, Complex, Row, Collection, EntityReference, Enum }

    public enum EdmPrimitiveTypeKind
    {
        None, Binary, Boolean, Byte, DateTime, DateTimeOffset, Decimal, Double, Guid, Int16, Int32, Int64, SByte, Single,
        String, Stream, Time, Geography, GeographyPoint, GeographyLineString, GeographyPolygon, GeographyCollection,
        GeographyMultiPolygon, GeographyMultiLineString, GeographyMultiPoint, Geometry, GeometryPoint, GeometryLineString,
        GeometryPolygon, GeometryCollection, GeometryMultiPolygon, GeometryMultiLineString, GeometryMultiPoint
    }

    public interface IEdmElement { }

    public interface IEdmNamedElement : IEdmElement
    {
        string Name { get; }
    }

    public interface IEdmSchemaElement : IEdmNamedElement
    {
        EdmSchemaElementKind SchemaElementKind { get; }
        string Namespace { get; }
    }

    /// <summary>
    /// Only SchemaElements is declared here; the real IEdmModel also offers lookups such as
    /// FindDeclaredType and the model's annotations, which code built against this stub cannot
    /// call.
    /// </summary>
    public interface IEdmModel : IEdmElement
    {
        IEnumerable<IEdmSchemaElement> SchemaElements { get; }
    }

    public interface IEdmType : IEdmElement
    {
        EdmTypeKind TypeKind { get; }
    }

    public interface IEdmTypeReference : IEdmElement
    {
        IEdmType Definition { get; }
        bool IsNullable { get; }
    }

    public interface IEdmPrimitiveType : IEdmType, IEdmSchemaElement
    {
        EdmPrimitiveTypeKind PrimitiveKind { get; }
    }

    public interface IEdmProperty : IEdmNamedElement
    {
        EdmPropertyKind PropertyKind { get; }
        IEdmTypeReference Type { get; }
    }

    public interface IEdmStructuralProperty : IEdmProperty { }

    public interface IEdmNavigationProperty : IEdmProperty { }

    public interface IEdmStructuredType : IEdmType
    {
        IEnumerable<IEdmProperty> DeclaredProperties { get; }
    }

    public interface IEdmEntityType : IEdmStructuredType, IEdmSchemaElement
    {
        IEnumerable<IEdmStructuralProperty> DeclaredKey { get; }
    }

    public interface IEdmEntityContainerElement : IEdmNamedElement
    {
        EdmContainerElementKind ContainerElementKind { get; }
    }

    public interface IEdmEntityContainer : IEdmSchemaElement
    {
        IEnumerable<IEdmEntityContainerElement> Elements { get; }
    }

    public interface IEdmEntitySet : IEdmEntityContainerElement
    {
        IEdmEntityType ElementType { get; }
    }
}
