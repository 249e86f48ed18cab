namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    /// <summary>
    /// Vorschlag eines Grenztyps fuer eine neu anzulegende Ebene.
    /// </summary>
    internal static class MelraniaGrenztypHelper
    {
        /// <summary>
        /// Der Anfang des Bereichs der Ebenenart: 8000 fuer Gebietsgrenzenmasken, sonst 9000. Der Aufrufer
        /// hebt freie Ebenen auf 20000 an und geht an bereits benutzten Grenztypen vorbei.
        /// </summary>
        public static ushort GetGrenztyp(string layerName, bool bIsMaske)
        {
            return bIsMaske ? (ushort)8000 : (ushort)9000;
        }
    }
}
