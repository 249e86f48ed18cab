using System;
using System.Linq.Expressions;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Eine Implementierung von <see cref="IScriptingContext" /> mit einem <see cref="IServiceProvider" />.
    /// Dienste werden an den zugewiesenen <see cref="ServiceProvider" /> weitergereicht.</summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass("BriveVik.Data.Common.Scripting.Resources")]
    public class DefaultScriptingContext : BaseScriptingContext, IScriptingContext, IServiceProvider, IDisposable
    {
        static DefaultScriptingContext()
        {
        }

        /// <summary>Erstellt eine neue Instanz von <see cref="DefaultScriptingContext" />.</summary>
        public DefaultScriptingContext()
        {
        }

        /// <summary>Ruft einen internen Dienst ab oder legt diesen fest.</summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>Holt den Dienst des angegebenen Typs.</summary>
        /// <param name="serviceType">Ein Objekt, das einen Dienst darstellt, den Sie abrufen möchten.</param>
        /// <returns>Ein Objekt mit diesem Dienst oder <see langword="null" />.</returns>
        public object GetService(Type serviceType)
        {
            // With no provider assigned, every lookup returns null instead of throwing, so callers
            // must handle null.
            if (ServiceProvider == null)
            {
                return null;
            }

            return ServiceProvider.GetService(serviceType);
        }

        /// <summary>Tritt ein, wenn sich die Werte geändert haben.</summary>
        public event EventHandler<EventArgs> Invalidated;

        /// <summary>Löst das Ereignis <see cref="Invalidated" /> aus.</summary>
        public void Invalidate()
        {
            // Handlers are raised synchronously on the calling thread, in subscription order.
            if (Invalidated != null)
            {
                Invalidated(this, EventArgs.Empty);
            }
        }

        /// <summary>Hebt die Referenzen auf den <see cref="ServiceProvider" /> und die Ereignishandler auf.</summary>
        public virtual void Dispose()
        {
            // Clearing the handlers keeps subscribers from being held alive, and stops them from
            // being notified after disposal.
            ServiceProvider = null;
            Invalidated = null;
        }
    }
}
