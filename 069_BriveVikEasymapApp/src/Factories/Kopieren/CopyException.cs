using System;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Stellt den Fehlertyp für die Kopierzeugung zum kopieren zur Verfügung
    /// </summary>
    public class CopyException : System.Exception
    {
        /// <summary>
        /// Starts as Unknown, so the parameterless constructor leaves the reason unchanged.
        /// </summary>
        public CopyException.CopyExceptionReasons Reason = CopyExceptionReasons.Unknown;

        public CopyException() : base("Fehler während des Kopiervorgangs.")
        {
            this.Reason = CopyException.CopyExceptionReasons.Unknown;
        }

        /// <summary>
        /// The message and the reason are given separately; the reason does not change the message.
        /// </summary>
        public CopyException(String s, CopyException.CopyExceptionReasons reason) : base(s)
        {
            this.Reason = reason;
        }

        /// <summary>
        /// Stellt einen Aufzählungstyp für die Kopiererzeugung zur Verfügung
        /// </summary>
        public enum CopyExceptionReasons
        {
            Unknown,
            /// <summary>
            /// Copying a running source needs several windowless components, Result, Source and
            /// Action, and not just one.
            /// </summary>
            WCIndirectCopy, //Um eine laufende Quelle zu kopieren sind mehrere WindowlessComponents nötig: Result, Source, Action.
        }
    }
}
