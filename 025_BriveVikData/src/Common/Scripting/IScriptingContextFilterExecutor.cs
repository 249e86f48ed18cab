/*
 * Runs a lambda expression delegate as a filter and returns its bool outcome.
 */
using System;

namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingContextFilterExecutor
    {
        bool ExecuteFilter(Delegate lambdaExpressionDelegate);
    }
}
