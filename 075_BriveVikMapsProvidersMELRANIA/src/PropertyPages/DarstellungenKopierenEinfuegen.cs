using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages
{
    /// <summary>
    /// Copy and paste of displays between the display pages of layers. The copied displays are
    /// kept per display type for the running program, together with the coordinates per metre of
    /// the layer they came from, so pasting into a layer of another scale rescales their sizes.
    /// </summary>
    internal class DarstellungenKopierenEinfuegen<T> where T : class, ICloneable
    {
        private static List<T> s_kopiert;
        private static float s_fCoordsPerM = 1f;

        /// <summary>
        /// Coordinates per metre of the layer's geography; 1 without a geography.
        /// </summary>
        public float GetCoordsPerM(MelraniaLogicalLayer layer)
        {
            MGeographie geo = layer != null ? layer.Geographie : null;
            if (geo == null)
                return 1f;
            float f = geo.GetKoein();
            return f > 0 ? f : 1f;
        }

        /// <summary>
        /// Keeps copies of the given displays; an empty selection leaves the previous copy.
        /// </summary>
        public void Copy(IEnumerable<T> darstellungen, float fCoordsPerM)
        {
            List<T> kopie = darstellungen.Select(_d => (T)_d.Clone()).ToList();
            if (kopie.Count == 0)
                return;
            s_kopiert = kopie;
            s_fCoordsPerM = fCoordsPerM > 0 ? fCoordsPerM : 1f;
        }

        public bool CanPaste()
        {
            return s_kopiert != null && s_kopiert.Count > 0;
        }

        /// <summary>
        /// Hands each copied display to insert, with the factor from the source layer's
        /// coordinates per metre to the target's.
        /// </summary>
        public void Paste(Action<T, float> insert, float fCoordsPerM)
        {
            if (!CanPaste())
                return;
            float fRescale = (fCoordsPerM > 0 ? fCoordsPerM : 1f) / s_fCoordsPerM;
            foreach (T d in s_kopiert)
                insert((T)d.Clone(), fRescale);
        }
    }
}
