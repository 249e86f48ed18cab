using System;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages
{
    /// <summary>
    /// Sort orders for displays: text displays by font size, symbol displays by symbol size, both
    /// ascending. Each order is offered as a comparison (Array.Sort) and as a sort key (OrderBy).
    /// </summary>
    internal static class DarstellungenSortieren
    {
        public static int CmpTdByFontsize(MTextdarstellung td1, MTextdarstellung td2)
        {
            return CmpTdByFontsize(td1).CompareTo(CmpTdByFontsize(td2));
        }

        public static float CmpTdByFontsize(MTextdarstellung td)
        {
            return td.Schriftart != null ? td.Schriftart.Size : 0f;
        }

        public static int CmpSdBySymbolsize(MSymboldarstellung sd1, MSymboldarstellung sd2)
        {
            return CmpSdBySymbolsize(sd1).CompareTo(CmpSdBySymbolsize(sd2));
        }

        public static float CmpSdBySymbolsize(MSymboldarstellung sd)
        {
            return sd.Size;
        }
    }
}
