using System;
using System.Collections.Generic;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Suche
{
    /// <summary>
    /// Argumente von <see cref="StdSearch.SearchResultsCollected"/>: die gesammelten Treffer.
    /// Handler dürfen die Liste umsortieren oder ersetzen; die Suche übernimmt die zurückgegebene Liste.
    /// </summary>
    public class SearchResultsArgs : EventArgs
    {
        public List<WindowlessComponent> CollectedResults { get; set; }
    }
}
