using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    /// <summary>
    /// Quellnummer -> Zielnummer
    /// </summary>
    internal class DarstellungMapping : Dictionary<ushort, ushort>
    {
    }
}
