using System;

namespace BriveVik.Maps.Providers.Exceptions;

    /// <summary>
    /// Allgemeine Map Runtime Fehler
    /// </summary>
    public class GenericMapException : Exception
    {
        /// <summary>
        /// Neue Instanz der <see cref="GenericMapException">GenericMapException-Klasse</see>
        /// </summary>
        public GenericMapException() : base()
        {
        }

        /// <summary>
        /// Neue Instanz der <see cref="GenericMapException">GenericMapException-Klasse</see> mit einer angegebenen Fehlermeldung.
        /// </summary>
        /// <param name="s">Die Meldung, in der der Grund für die Ausnahme angegeben wird. </param>
        public GenericMapException(string s) : base(s)
        {
        }

        /// <summary>
        /// Neue Instanz der <see cref="GenericMapException">GenericMapException-Klasse</see> mit einer angegebenen Fehlermeldung 
        /// und einem Verweis auf die innere Ausnahme, die Ursache dieser Ausnahme ist.
        /// </summary>
        /// <param name="s">Die Meldung, in der der Grund für die Ausnahme angegeben wird.</param>
        /// <param name="innerException">Die Ausnahme, die die gegenwärtige Ausnahme ausgelöst hat.</param>
        public GenericMapException(string s, Exception innerException) : base(s, innerException)
        {
        }
    }
