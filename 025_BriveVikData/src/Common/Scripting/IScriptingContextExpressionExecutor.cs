/*
 * Runs a lambda expression delegate and returns its result as T, the type the caller chooses.
 */
using System;

namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingContextExpressionExecutor
    {
        T ExecuteExpression<T>(Delegate lambdaExpressionDelegate);
    }
}
