using System;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Ein Kompilierungskontext, der keine Ergebnisse haben kann. Implementiert auch <see cref="IServiceProvider" />.</summary>
    public class EmptyScriptingContext : IScriptingContext, IServiceProvider, IDisposable
    {
        /// <summary>Ruft einen internen Dienst ab oder legt diesen fest.</summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>Holt den Dienst des angegebenen Typs.</summary>
        /// <param name="serviceType">Ein Objekt, das einen Dienst darstellt, den Sie abrufen möchten.</param>
        /// <returns>Ein Objekt mit diesem Dienst oder <see langword="null" />.</returns>
        public object GetService(Type serviceType)
        {
            // Without a provider this context resolves no services and returns null for every
            // type.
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
            // The event only fires when Invalidate is called explicitly; setting the error
            // properties does not raise it.
            if (Invalidated != null)
            {
                Invalidated(this, EventArgs.Empty);
            }
        }

        /// <summary>Hebt die Referenzen auf den <see cref="ServiceProvider" /> und die Ereignishandler auf.</summary>
        public virtual void Dispose()
        {
            // Dispose leaves CurrentError and CurrentException untouched, so they stay readable
            // after disposal.
            ServiceProvider = null;
            Invalidated = null;
        }

        /// <summary>Ruft den zuletzt gesetzten Fehlertext ab oder legt diesen fest.</summary>
        public string CurrentError { get; set; }

        /// <summary>Ruft die zuletzt aufgetretene Ausnahme ab oder legt diese fest.</summary>
        public Exception CurrentException { get; set; }

        public EmptyScriptingContext()
        {
        }

        /// <summary>
        /// This sets only CurrentError, as "type: message"; for example, ("Syntax", "x") gives
        /// "Syntax: x". CurrentException stays unchanged.
        /// </summary>
        public void SetError(string type, string message)
        {
            CurrentError = $"{type}: {message}";
        }
    }
}
