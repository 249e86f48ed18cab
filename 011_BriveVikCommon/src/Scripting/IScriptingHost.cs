/*
 * Evaluates an expression string against a caller-supplied context object.
 */
using System;

namespace BriveVik.Common.Scripting
{
    public interface IScriptingHost
    {
        object Execute(String expression, object context);
    }
}
