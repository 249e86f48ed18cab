using BriveVik.GDI;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Objekt für ein Freisymbol in einer MGeoFreeEbene-Instanz
    /// </summary>
    public unsafe partial class MGeoFreesymbol : MGeoFreeObject
    {
        /// <summary>
        /// Gibt einen Zeiger auf diese Klasse zurück.
        /// </summary>
        /// <returns></returns>
        private CGeoFreesymbol *GetAsFreesymbol()
        {
            // Unchecked cast; the wrapped object must be a CGeoFreesymbol.
            return (CGeoFreesymbol*)(m_pFreeObject);
        }
    }
}
