using System;
using System.Diagnostics;
using BriveVik.GDI;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Objekt für einen Freien Text in einer MGeoFreeEbene-Instanz
    /// </summary>
    [DebuggerDisplay("Name = {GetName()}, Type = {GetType()}")]
    public unsafe partial class MGeoFreetext : MGeoFreeObject
    {
        /// <summary>
        /// Gibt einen Zeiger auf diese Klasse zurück.
        /// </summary>
        /// <returns></returns>
        private CGeoFreetext *GetAsFreetext()
        {
            // A plain pointer cast; it only holds when the wrapped object really is a
            // CGeoFreetext.
            return (CGeoFreetext*)(m_pFreeObject);
        }
    }
}
