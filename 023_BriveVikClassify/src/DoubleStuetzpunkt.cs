using System;

namespace BriveVik.Classify
{
    /// <summary>
    /// Repräsentiert einen Double-Stützpunkt.
    /// </summary>
    public class DoubleStuetzpunkt : Stuetzpunkt<double>
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der DoubleStuetzpunkt-Klasse.
        /// </summary>
        public DoubleStuetzpunkt()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der DoubleStuetzpunkt-Klasse.
        /// </summary>
        /// <param name="f">
        /// Der Flächenanteil.
        /// </param>
        /// <param name="w">
        /// Der Wert des Stützpunkts.
        /// </param>
        public DoubleStuetzpunkt(float f, double w)
            : base(f, w)
        {
        }
    }
}
