using System;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Wird ausgelöst, wenn im Laufe der Kompilierung jeder Art (Code und Ausdruck) ein Fehler entdeckt wird.</summary>
    public class CompilationException : Exception
    {
        /// <summary>
        /// Only this constructor exists, so every compilation error must carry its underlying
        /// cause.
        /// </summary>
        public CompilationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
