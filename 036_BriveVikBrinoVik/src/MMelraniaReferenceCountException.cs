using System;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Fehler beim Referenzzähler
    /// </summary>
    public class MMelraniaReferenceCountException : Exception
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="pGeo"></param>
        public MMelraniaReferenceCountException(MGeographie pGeo)
            : base("")
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MMelraniaReferenceCountException()
            : base("")
        {
        }
    }
}
