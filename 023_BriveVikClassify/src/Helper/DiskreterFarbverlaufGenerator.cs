/*
 * Gives a classification a new colour ramp whose hues are spread around the colour wheel in an
 * order scattered by Wirbelsturm. After the ramp is built, the classes' explicit colours are
 * removed first, then their colour effects if OverwriteEffects is set, and only then is the ramp
 * applied.
 */
using BriveVik.Classify;
using BriveVik.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Classify.Helper
{
    public class DiskreterFarbverlaufGenerator
    {
        public float Sättigung { get; set; } = 0.5f;
        public float Helligkeit { get; set; } = 0.5f;

        public void AssignColors(Klassifizierung k)
        {
            if (k == null) throw new ArgumentNullException(nameof(k));
            var rnd = new Random();
            Verlauf<Color> newFarbverlauf = new Verlauf<Color>();

            // variable Reihenfolge der Farben bestimmen
            List<int> indices = new List<int>();
            int cnt = k.Count;
            // At least three points are built. This also keeps cnt - 1, used in the Anteil
            // division, from being zero.
            if (cnt <= 1) cnt = 3; // Dummy

            for (int i = 0; i < cnt; i++) indices.Add(i);
            // Sorting by sin(10·index) permutes the hues. For four classes the order is 3, 1, 0,
            // 2, giving hues 270, 90, 0 and 180 at positions 0, 1/3, 2/3 and 1.
            indices.Sort(Wirbelsturm.Instance);


            // Farblisten setzen
            for (int i = 0; i < cnt; i++)
            {
                Color c = Color.FromHLS(360.0f * indices[i] / cnt, Helligkeit, Sättigung);
                Stuetzpunkt<Color> sp = new Stuetzpunkt<Color>();
                sp.Anteil = (float)i / (cnt - 1);
                sp.Wert = c;
                newFarbverlauf.Add(sp);
            }

            k.RemoveExplicitColors();
            if (OverwriteEffects) k.RemoveColorEffects();
            k.ApplyColors(newFarbverlauf);
        }

        public bool OverwriteEffects { get; set; }

        class Wirbelsturm : Comparer<int>
        {
            public override int Compare(int x, int y)
            {
                double sinx = Math.Sin(x * 10.0);
                double siny = Math.Sin(y * 10.0);
                return sinx.CompareTo(siny);
            }

            public static Wirbelsturm Instance = new Wirbelsturm();

        }
    }
}
