using System.Drawing;

namespace BriveVik.Classify
{
    /// <summary>
    /// Repräsentiert einen Farb-Stützpunkt.
    /// </summary>
    public class ColorStuetzpunkt: Stuetzpunkt<Color>
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der ColorStuetzpunkt-Klasse.
        /// </summary>
        public ColorStuetzpunkt()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der ColorStuetzpunkt-Klasse.
        /// </summary>
        /// <param name="f">
        /// Der Flächenanteil
        /// </param>
        /// <param name="w">
        /// Der Wert des Stützpunkts.
        /// </param>
        public ColorStuetzpunkt(float f, Color w)
            : base(f, w)
        {
        }
    }
}
