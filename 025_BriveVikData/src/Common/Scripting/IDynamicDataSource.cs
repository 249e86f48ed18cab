/*
 * A scripting runtime context that also exposes an ITypedList and maps a column value's Type to a
 * function name.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Data.Common.Scripting
{
    public interface IDynamicDataSource : IScriptingRuntimeContext
    {
        ITypedList TypedList { get; }
        string GetFunctionNameForColumnValueType(Type dt);
    }
}
