using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System.Linq;

namespace BriveVik.Classify.Helper
{
    public static class EffektiverVerlauf
    {
        public static Verlauf<Color> GetFarbverlauf(this Klassifizierung k)
        {
            Verlauf<Color> newVal = new Verlauf<Color>();

            if (k.Klassen.Count == 0)
            {
                // Without classes the stored ramp is returned as a copy, so the caller cannot
                // change the classification through it.
                newVal = (Verlauf<Color>)k.Farbverlauf.Clone();
            }
            else
            {
                // With classes, each class contributes one point with its representative colour,
                // in class order.
                newVal = new Verlauf<Color>(from wk in k.Klassen select CommonBrush.GetRepresentativeColor(wk.farbe));
            }

            return newVal!;
        }

        public static Verlauf<double> GetGroessenverlauf(this Klassifizierung k)
        {
            Verlauf<double> newVal = new Verlauf<double>();

            if (k.Klassen.Count == 0)
            {
                newVal = (Verlauf<double>)k.Groessenverlauf.Clone();
            }
            else
            {
                // One point per class holding its symbol size; without classes the stored size
                // ramp is copied instead.
                newVal = new Verlauf<double>(from wk in k.Klassen select wk.Symbolsize);
            }

            return newVal!;
        }

        /// <summary>
        /// Kopiert die 'effektive' Größe und Farbe aller Kassen in den jeweiligen Farbverlauf und den Symbolgrößenverlauf
        /// und entfernt sämtliche Farb- und Größenflags der Klassen, sodass die Klassen ihren Wert aus dem Verlaufw wieder lesen.
        /// </summary>
        public static void SetCurrentSettingsAsVerlauf(this Klassifizierung k)
        {
            // Both ramps are built from the current class appearance and then reapplied.
            k.ApplyColors(k.GetFarbverlauf());
            k.ApplySizes(k.GetGroessenverlauf());
        }


    }
}
