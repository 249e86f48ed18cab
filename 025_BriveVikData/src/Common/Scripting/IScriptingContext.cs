/*
 * A scripting context that provides services, holds a settable current exception, and pairs an
 * Invalidate method with an Invalidated event.
 */
using System;

namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingContext : IServiceProvider
    {
        Exception CurrentException { get; set; }
        event EventHandler<EventArgs> Invalidated;
        void Invalidate();
    }
}
