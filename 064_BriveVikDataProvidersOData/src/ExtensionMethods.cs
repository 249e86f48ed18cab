/*
 * Resolves an OData entity set to the structured type in the model whose name matches the set's
 * element type name.
 */
using Microsoft.OData.Edm;
using System.Linq;

namespace BriveVik.Data.Providers.OData
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Finds entity itself.
        /// Source: https://odata.github.io/odata.net/#03-06.
        /// </summary>
        public static IEdmStructuredType FindStructuredType(this IEdmEntitySet entitySet, IEdmModel model)
        {
            // Null input yields null instead of throwing.
            if (entitySet == null || model == null)
                return null;

            // The cast throws if the set's type is not a collection type.
            var collectionType = (IEdmCollectionType)entitySet.Type;
            var entityTypeName = ((IEdmNamedElement)collectionType.ElementType.Definition).Name;

            // Matches the unqualified name only, so the first such type in any namespace wins;
            // null if none matches.
            foreach (var entityType in model.SchemaElements.OfType<IEdmStructuredType>())
                if (((IEdmNamedElement)entityType).Name == entityTypeName)
                    return entityType;
            return null;
        }
    }
}
