using BriveVik.Drawing;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <param name="key">Key des von den Layer bereitgestellten GEO-Objekts.</param>
    /// <returns>Kennung des Aggregats bzw. null, wenn Linie nicht gezeichnet werden soll. Die Kennung muss eine
    /// Life-Time kennen, muß Icomparable implementieren und liefert bei Clone ein eigenes (Klon)-Objekt ab.</returns>
    public delegate object AggregatedBorderInfoDelegate(object key);

    /// <param name="key1">Key des 1. von dem Layer bereitgestellten GEO-Objekts, das einen Element des betrachteten Komplexes bildet.</param>
    /// <param name="key2">Key des 2. von dem Layer bereitgestellten GEO-Objekts, das einen Element des betrachteten Komplexes bildet.</param>
    /// <remarks>
    /// Das von der Funktion gelieferte Objekt muß expilzit oder implizit mit Clone umgehen und immer identische bzw. gleiche (id)
    /// Objekt zurückgeben, wenn bei weitem Aufrufen dieselben Parameter übergeben werden.
    /// </remarks>
    /// <returns>Pen oder null.</returns>
    public delegate Pen AggregatedBorderInfoDelegateEx(object key1, object key2);
}
