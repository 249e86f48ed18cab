/*
 * Holds an expression and a default expression and compiles them against a scripting context with
 * a bool result. It reports the result's Type, any compile error as an Exception, and a default
 * value.
 */
using System;

namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingExpression
    {
        Type DataType { get; }
        string Expression { get; set; }
        string DefaultExpression { get; set; }
        bool Compile(IScriptingContext context);
        Exception CompileError { get; }
        object GetDefaultValue();
    }
}
