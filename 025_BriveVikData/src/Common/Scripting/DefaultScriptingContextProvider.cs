using System;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Eine Standardfabrik, um <see cref="IScriptingContext" /> mit einer übergebenen Methode zu erstellen.</summary>
    public class DefaultScriptingContextProvider : IScriptingContextProvider
    {
        protected Func<IScriptingContext> _FactoryFunction;

        /// <summary>Erzeugt eine neue Instanz von <see cref="IScriptingContextProvider" />.</summary>
        /// <param name="factoryFunction">Die Methode, mit der der Kontext erzeugt wird.</param>
        public DefaultScriptingContextProvider(Func<IScriptingContext> factoryFunction)
        {
            // A null factory is not rejected here; it only fails later, when a context is bound.
            _FactoryFunction = factoryFunction;
        }

        /// <summary>Erstellt einen <see cref="IScriptingContext" /> mit der Fabrikmethode.</summary>
        public virtual IScriptingContext BindScriptingContext()
        {
            // Each call yields whatever the factory returns, so each bind can produce a new
            // context that the caller owns until it is unbound.
            return _FactoryFunction();
        }

        /// <summary>Gibt einen erstellten <see cref="IScriptingContext" /> frei, falls dieser <see cref="IDisposable" /> ist.</summary>
        /// <param name="scriptingContext">Der freizugebende Kontext.</param>
        public void UnbindScriptingContext(IScriptingContext scriptingContext)
        {
            // Contexts that are not IDisposable, or are null, are simply ignored, so unbinding
            // never throws for them.
            if (scriptingContext is IDisposable)
            {
                ((IDisposable)scriptingContext).Dispose();
            }
        }
    }
}
