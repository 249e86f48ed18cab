/*
 * Describes one planned swap of a layer in use for a replacement. Source is the layer now shown
 * and Replacement is the layer to put in its place, which may be the shared delete entry. Enabled
 * starts as true, and IsIdentity and ErrorMessage travel with the item for the caller.
 */
using BriveVik.Maps.Providers;
using System.Diagnostics;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    /// <summary>
    /// Austausch verwendeter Ebenen mit neuer Mapping-Datenbasis
    /// </summary>
    [DebuggerDisplay("MapChangeItem: Source={Source}, Replacement={Replacement}")]
    internal class MapChangeItem
    {
        public bool IsIdentity { get; set; }
        public bool Enabled { get; set; } = true;
        public IGeographicStructureBased Source { get; set; }
        public ReplacementLayer Replacement { get; set; }
        public override string ToString()
        {
            var r = string.Format("MapChangeItem: Source={0}, Replacement={1}", this.Source, this.Replacement);
            return r;
        }
        public string ErrorMessage { get; set; }
    }
}
