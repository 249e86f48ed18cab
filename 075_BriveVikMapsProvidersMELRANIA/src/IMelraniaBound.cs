using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA
{
    /// <summary>
    /// Markiert ein class, das als Handle für eine gebundene Geo-Datei eingesetzt wird 
    /// (z.B. um die Anbindung der ein Style im Explorer zu behandeln)
    /// </summary>
    public interface IMelraniaBound
    {
        /// <summary>
        /// Returns the geography this object is bound to.
        /// </summary>
        MGeographie GetMyGeo();
    }
}
