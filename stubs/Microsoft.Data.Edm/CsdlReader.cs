// Stand-in for Microsoft.Data.Edm's CSDL reader (Microsoft.Data.Edm.Csdl.EdmxReader): reads the entity types,
// their properties and keys, and the entity containers with their entity sets from an OData version 1-3
// $metadata document into the model interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Data.Edm.Csdl
{
    /// <summary>
    /// Reads an EDMX $metadata document in two passes: first every EntityType of every Schema,
    /// stored under its namespace-qualified name and, where the schema has an alias, its
    /// alias-qualified name; then each EntityContainer's EntitySets, which look up their element
    /// type by that name. The model lists the types first, then the containers, each in document
    /// order.
    /// </summary>
    public static class EdmxReader
    {
        public static IEdmModel Parse(XmlReader reader)
        {
            XDocument doc = XDocument.Load(reader);
            var model = new Model();
            var schemas = doc.Descendants().Where(e => e.Name.LocalName == "Schema").ToList();
            var types = new Dictionary<string, EntityType>(StringComparer.Ordinal);

            foreach (XElement schema in schemas)
            {
                string ns = (string)schema.Attribute("Namespace") ?? string.Empty;
                string alias = (string)schema.Attribute("Alias");
                foreach (XElement et in schema.Elements().Where(e => e.Name.LocalName == "EntityType"))
                {
                    var type = new EntityType((string)et.Attribute("Name"), ns, (string)et.Attribute("BaseType"));
                    foreach (XElement p in et.Elements())
                    {
                        // Navigation properties get only an entity-reference kind with no target
                        // here, unlike the library, which types them by their target entity.
                        if (p.Name.LocalName == "Property")
                            type.Properties.Add(new Property((string)p.Attribute("Name"), EdmPropertyKind.Structural, TypeOf((string)p.Attribute("Type"), (string)p.Attribute("Nullable"))));
                        else if (p.Name.LocalName == "NavigationProperty")
                            type.Properties.Add(new Property((string)p.Attribute("Name"), EdmPropertyKind.Navigation, new TypeReference(new OtherType(EdmTypeKind.EntityReference), true)));
                    }
                    type.KeyNames.AddRange(et.Elements().Where(e => e.Name.LocalName == "Key").Elements().Select(k => (string)k.Attribute("Name")));
                    types[ns + "." + type.Name] = type;
                    if (!string.IsNullOrEmpty(alias))
                        types[alias + "." + type.Name] = type;
                    model.Elements.Add(type);
                }
            }

            foreach (XElement schema in schemas)
            {
                string ns = (string)schema.Attribute("Namespace") ?? string.Empty;
                foreach (XElement ec in schema.Elements().Where(e => e.Name.LocalName == "EntityContainer"))
                {
                    var container = new EntityContainer((string)ec.Attribute("Name"), ns);
                    foreach (XElement es in ec.Elements().Where(e => e.Name.LocalName == "EntitySet"))
                    {
                        EntityType type;
                        // An entity set whose type is not found gets a null element type in this
                        // stub; the library gives an unresolved type object instead of null.
                        types.TryGetValue((string)es.Attribute("EntityType") ?? string.Empty, out type);
                        container.Sets.Add(new EntitySet((string)es.Attribute("Name"), type));
                    }
                    model.Elements.Add(container);
                }
            }
            return model;
        }

        private static TypeReference TypeOf(string typeName, string nullable)
        {
            bool isNullable = !string.Equals(nullable, "false", StringComparison.OrdinalIgnoreCase);
            EdmPrimitiveTypeKind kind;
            if (typeName != null && typeName.StartsWith("Edm.", StringComparison.Ordinal) && Enum.TryParse(typeName.Substring(4), out kind))
                return new TypeReference(new PrimitiveType(kind), isNullable);
            // Complex and collection types become a placeholder holding only their kind; the
            // library resolves them to the declared type.
            EdmTypeKind other = typeName != null && typeName.StartsWith("Collection(", StringComparison.Ordinal) ? EdmTypeKind.Collection : EdmTypeKind.Complex;
            return new TypeReference(new OtherType(other), isNullable);
        }

        private sealed class Model : IEdmModel
        {
            public readonly List<IEdmSchemaElement> Elements = new List<IEdmSchemaElement>();
            public IEnumerable<IEdmSchemaElement> SchemaElements { get { return Elements; } }
        }

        private sealed class TypeReference : IEdmTypeReference
        {
            public TypeReference(IEdmType definition, bool isNullable) { Definition = definition; IsNullable = isNullable; }
            public IEdmType Definition { get; private set; }
            public bool IsNullable { get; private set; }
        }

        private sealed class PrimitiveType : IEdmPrimitiveType
        {
            public PrimitiveType(EdmPrimitiveTypeKind kind) { PrimitiveKind = kind; }
            public EdmPrimitiveTypeKind PrimitiveKind { get; private set; }
            public EdmTypeKind TypeKind { get { return EdmTypeKind.Primitive; } }
            public EdmSchemaElementKind SchemaElementKind { get { return EdmSchemaElementKind.TypeDefinition; } }
            public string Namespace { get { return "Edm"; } }
            public string Name { get { return PrimitiveKind.ToString(); } }
        }

        private sealed class OtherType : IEdmType
        {
            public OtherType(EdmTypeKind kind) { TypeKind = kind; }
            public EdmTypeKind TypeKind { get; private set; }
        }

        private sealed class Property : IEdmStructuralProperty, IEdmNavigationProperty
        {
            public Property(string name, EdmPropertyKind kind, IEdmTypeReference type) { Name = name; PropertyKind = kind; Type = type; }
            public string Name { get; private set; }
            public EdmPropertyKind PropertyKind { get; private set; }
            public IEdmTypeReference Type { get; private set; }
        }

        private sealed class EntityType : IEdmEntityType
        {
            public readonly List<Property> Properties = new List<Property>();
            public readonly List<string> KeyNames = new List<string>();
            public EntityType(string name, string ns, string baseType) { Name = name; Namespace = ns; BaseType = baseType; }
            public string Name { get; private set; }
            public string Namespace { get; private set; }
            public string BaseType { get; private set; }
            public EdmTypeKind TypeKind { get { return EdmTypeKind.Entity; } }
            public EdmSchemaElementKind SchemaElementKind { get { return EdmSchemaElementKind.TypeDefinition; } }
            public IEnumerable<IEdmProperty> DeclaredProperties { get { return Properties; } }
            public IEnumerable<IEdmStructuralProperty> DeclaredKey
            {
                get
                {
                    if (KeyNames.Count == 0)
                        return null;
                    return KeyNames.Select(k => Properties.FirstOrDefault(p => p.Name == k && p.PropertyKind == EdmPropertyKind.Structural))
                        .Where(p => p != null).Cast<IEdmStructuralProperty>().ToList();
                }
            }
        }

        private sealed class EntitySet : IEdmEntitySet
        {
            public EntitySet(string name, IEdmEntityType elementType) { Name = name; ElementType = elementType; }
            public string Name { get; private set; }
            public IEdmEntityType ElementType { get; private set; }
            public EdmContainerElementKind ContainerElementKind { get { return EdmContainerElementKind.EntitySet; } }
        }

        private sealed class EntityContainer : IEdmEntityContainer
        {
            public readonly List<IEdmEntityContainerElement> Sets = new List<IEdmEntityContainerElement>();
            public EntityContainer(string name, string ns) { Name = name; Namespace = ns; }
            public string Name { get; private set; }
            public string Namespace { get; private set; }
            public EdmSchemaElementKind SchemaElementKind { get { return EdmSchemaElementKind.EntityContainer; } }
            public IEnumerable<IEdmEntityContainerElement> Elements { get { return Sets; } }
        }
    }
}
