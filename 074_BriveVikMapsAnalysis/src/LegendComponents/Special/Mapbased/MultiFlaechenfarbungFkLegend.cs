using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Data.Common;
using System.Collections.Generic;
using System.Collections;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Elemente für die Anzeige von Legenden mit der Einstellung Farbe 
    /// von Analysen bzw. von klassifizierten Analysen der Art MultiFlaechenfarbung.
    /// </summary>
    public class MultiFlaechenfarbungFkLegend :EinfacheFlaechenfarbungFkLegend
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse.
        /// </summary>
        public MultiFlaechenfarbungFkLegend()
        {
        }

        /// <summary>
        /// Liefert die aufzulistenden Daten.
        /// </summary>
        /// <returns>Die Enumerable der aufzulistenden Daten.</returns>
        protected override IEnumerable GetDaten()
        {
            // The analysis must be a MultiFlaechenfarbung, otherwise the cast throws. Data comes
            // from GeoSelectedBaseTable, and null is returned past the last column.
            MultiFlaechenfarbung ma=(MultiFlaechenfarbung) m_analyse;
            if(ma.GeoSelectedBaseTable.Columns.Count<=DataColumnIndex+FirstDataColumn)
                return null;
            return ma.GeoSelectedBaseTable.Columns[DataColumnIndex+FirstDataColumn];
        }
    }
}
