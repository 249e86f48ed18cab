using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Data.Common;
using System.Collections;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Componente, die die Verteilung der Klassen innerhalb 
    /// der Analyse anzeigt.
    /// </summary>
    public class MultiFlaechenfarbungHistogramm: EinfacheFlaechenfarbungHistogramm
    {
        /// <summary>
        /// Liefert die aufzulistenden Daten.
        /// </summary>
        /// <returns>Die Enumerable der aufzulistenden Daten.</returns>
        protected override IEnumerable GetDaten()
        {
            // Histogram data comes from GeoSelectedBaseTable of the MultiFlaechenfarbung, not from
            // GeoSelectedTable.
            MultiFlaechenfarbung ma=(MultiFlaechenfarbung) m_analyse;
            if(ma.GeoSelectedBaseTable.Columns.Count<=DataColumnIndex+FirstDataColumn)
                return null;
            return ma.GeoSelectedBaseTable.Columns[DataColumnIndex+FirstDataColumn];
        }
    }
}
