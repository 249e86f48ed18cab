/*
 * Issues new context ids as Guids and returns the ExpressionContext for a given id.
 */
using System;

namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingRuntimeContext
    {
        Guid GetNextContextId();
        ExpressionContext GetContext(Guid contextId);
    }
}
