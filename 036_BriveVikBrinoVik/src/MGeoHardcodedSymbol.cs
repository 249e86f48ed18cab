using System;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Verwaltung der Symbole in der Liste der 'Standardsymbole'.
    /// Diese Symbole sind immer in jeder Geographie-Instanz verfügbar.
    /// </summary>
    public partial class MGeoHardcodedSymbol
    {
        /// <summary>
        /// Gibt die maximale Symbol-ID der Symbole zurück, die von MGeoHardcodedSymbol verwendet werden.
        /// </summary>
        /// <returns></returns>
        public static UInt16 GetMaxSymbolID()
        {
            // Highest ID in the built-in symbol range that every geography has.
            return Impl.MelraniaGetMaxHardcodedSymbolType();
        }
        /// <summary>
        /// Gibt die kleinste ID der Symbole zurück, die von MGeoHardcodedSymbol verwendet werden.
        /// </summary>
        /// <returns></returns>
        public static UInt16 GetMinSymbolID()
        {
            // Together with GetMaxSymbolID, this marks the inclusive ID range of the built-in
            // symbols.
            return Impl.MelraniaGetMinHardcodedSymbolType();
        }
    }
}
