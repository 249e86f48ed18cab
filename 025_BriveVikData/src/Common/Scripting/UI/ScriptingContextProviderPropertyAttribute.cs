/*
 * Marks a property with the name of a sibling property that supplies its
 * IScriptingContextProvider.
 */
using System;

namespace BriveVik.Data.Common.Scripting.UI;

[AttributeUsage(AttributeTargets.Property)]
public class ScriptingContextProviderPropertyAttribute : Attribute
{
    public ScriptingContextProviderPropertyAttribute(string providerPropertyName)
    {
        ProviderPropertyName = providerPropertyName;
    }

    public string ProviderPropertyName { get; set; }
}
