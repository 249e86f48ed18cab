using System;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Erstellt einen <see cref="IDisposable" />, der die <see cref="IScriptingContext" /> unbindet, falls ein <see cref="IScriptingContextProvider" />
    /// eine Referenz für <see cref="IScriptingContextProvider.UnbindScriptingContext(IScriptingContext)" /> bereit hält.</summary>
    public class ReceivedScriptingContextProvider : IDisposable
    {
        /// <summary>
        /// The private constructor forces creation through GetScriptingContext, so the provider and
        /// the context are always set together.
        /// </summary>
        private ReceivedScriptingContextProvider()
        {
        }

        /// <summary>Der Auslöser, bzw. Besitzer des <see cref="IScriptingContext" />.</summary>
        public IScriptingContextProvider ReceivedBy { get; private set; }

        /// <summary>Der bereitgestellte Scripting-Kontext des <see cref="ReceivedBy" />, der <see cref="IScriptingContextProvider" />.
        /// Kann null sein.</summary>
        public IScriptingContext ReceivedContext { get; private set; }

        /// <summary>Erstellt die Instanz.</summary>
        /// <param name="provider">Der Eigentümer des <see cref="IScriptingContext" />. Kann null sein.</param>
        public static ReceivedScriptingContextProvider GetScriptingContext(IScriptingContextProvider provider)
        {
            // A null provider yields an empty holder; disposing it does nothing.
            if (provider == null)
            {
                return new ReceivedScriptingContextProvider();
            }

            return new ReceivedScriptingContextProvider
            {
                ReceivedBy = provider,
                ReceivedContext = provider.BindScriptingContext()
            };
        }

        public void Dispose()
        {
            // The provider can return a null context, which is then never unbound.
            if (ReceivedContext != null && ReceivedBy != null)
            {
                ReceivedBy.UnbindScriptingContext(ReceivedContext);
            }

            // Clearing both references makes a second Dispose call do nothing, so the context is
            // never unbound twice.
            ReceivedContext = null;
            ReceivedBy = null;
        }
    }
}
