/*
 * Names a type implementing IScriptingCustomTypeDescriptor; GetDescriptor creates a fresh instance
 * through its parameterless constructor on every call.
 */
using System;

namespace BriveVik.Data.Common.Scripting.UI;

public class ScriptingCustomTypeDescriptorAttribute : Attribute
{
    public ScriptingCustomTypeDescriptorAttribute(Type tScriptingCustomTypeDescriptor)
    {
        _tScriptingCustomTypeDescriptor = tScriptingCustomTypeDescriptor;
    }

    Type _tScriptingCustomTypeDescriptor { get; set; }

    public IScriptingCustomTypeDescriptor GetDescriptor()
    {
        return (IScriptingCustomTypeDescriptor)Activator.CreateInstance(_tScriptingCustomTypeDescriptor);
    }
}
