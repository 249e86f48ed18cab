/*
 * Resolves the scripting context provider for a property edited through a type descriptor context.
 * The edited instance is tried first, then the first multi-property owner implementing
 * IScriptingContextProviderProperty. Last comes the property named by
 * ScriptingContextProviderPropertyAttribute, searched up the base-type chain including non-public
 * members. The result is null if nothing matches or the found value is not a provider.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BriveVik.Data.Common.Scripting.UI;

public static class ScriptingContextProviderPropertyAttributeExtensions
{
    public static IScriptingContextProvider GetScriptingContextProvider(this ITypeDescriptorContext context)
    {
        var instanceProperty = context.Instance as IScriptingContextProviderProperty;
        if (instanceProperty != null)
            return instanceProperty.ScriptingContextProvider;

        foreach (var owner in context.GetMultiPropertyOwners())
        {
            var ownerProperty = owner as IScriptingContextProviderProperty;
            if (ownerProperty != null)
                return ownerProperty.ScriptingContextProvider;
        }

        var attr = context.PropertyDescriptor.Attributes.OfType<ScriptingContextProviderPropertyAttribute>().FirstOrDefault();
        if (attr == null)
            return null;

        Type type = context.Instance.GetType();
        PropertyInfo pi = null;
        while (type != null)
        {
            // Each level is queried separately until a declaring type yields the property.
            pi = type.GetProperty(attr.ProviderPropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
            if (pi != null)
                break;
            type = type.BaseType;
        }

        if (pi != null)
            return pi.GetValue(context.Instance, null) as IScriptingContextProvider;

        return null;
    }
}
