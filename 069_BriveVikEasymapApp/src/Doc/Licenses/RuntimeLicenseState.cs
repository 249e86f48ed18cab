using System.Collections.Generic;

namespace BriveVik.Easymap.App.Doc.Licenses
{
    /// <summary>
    /// Die Laufzeit-Lizenzen eines Dokuments; sie gelten, bis das Dokument geschlossen wird.
    /// </summary>
    internal sealed class RuntimeLicenseState
    {
        private readonly List<RuntimeLicenseItem> m_Items;

        internal RuntimeLicenseState(IEnumerable<RuntimeLicenseItem> items)
        {
            m_Items = new List<RuntimeLicenseItem>(items);
        }

        internal IReadOnlyList<RuntimeLicenseItem> Items => m_Items;

        /// <summary>
        /// Gibt die Lizenzen beim Schließen des Dokuments frei.
        /// </summary>
        internal void Uninitialize()
        {
            m_Items.Clear();
        }
    }
}
