using System;
using System.Diagnostics;
using BriveVik.GDI;
using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Objekt für einen Text<br/>
    /// Die m_pFreeObject-Eigenschaft aus der Basisklasse zeigt immer auf das CGeoFreetext-Objekt, auch wenn es sich
    /// hier um ein Stadtsymbol handelt.
    /// </summary>
    [DebuggerDisplay("Name = {GetName()}, Type = {GetType()}")]
    public unsafe partial class MGeoFreeStadtsymbol : MGeoFreeObject
    {
        /// <summary>
        /// Gibt einen Zeiger auf diese Klasse zurück.
        /// </summary>
        /// <returns></returns>
        private CGeoFreeStadtsymbol *GetAsFreeStadtsymbol()
        {
            // Unchecked cast of the same pointer, which according to the class summary points to
            // the CGeoFreetext object.
            return (CGeoFreeStadtsymbol*)(m_pFreeObject);
        }
    }
}
