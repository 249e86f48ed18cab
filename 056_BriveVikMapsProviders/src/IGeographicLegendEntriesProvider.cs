using System;


namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Source of legend entries that raises an event whenever its entries change.
    /// </summary>
    public interface IGeographicLegendEntriesProvider
    {
        #region Members

        /// <summary>
        /// Zeigt an, dass in den Legendenelementen Änderungen vorgenommen wurden.
        /// </summary>
        event EventHandler LegendEntriesChanged;
        #endregion

        #region Interface IGeographicLegendEntriesProvider

        /// <summary>
        /// The type is a flags enum, so both linear and symbolic entries can be requested in one
        /// call.
        /// </summary>
        IGeographicLegendEntry[] GetLegendEntries(LegendEntryType t);
        /// <summary>
        /// Looks up an entry by the same ID that the entry itself exposes.
        /// </summary>
        IGeographicLegendEntry GetLegendEntry(object entryId);

        #endregion
    }

    /// <summary>
    /// Flags, so Linear | Symbolic (value 3) selects both kinds of entry.
    /// </summary>
    [Flags]
    public enum LegendEntryType
    {
        Linear = 1,
        Symbolic = 2,
        // The top-level entries a border legend (GeographicLayerLegendConnector) asks for: a
        // Melrania border layer's symbolic entries and the style templates' lines and areas
        // (TemplateStyleGenerator compares the type as a whole).
        Parent = Linear | Symbolic,
        Thematics = 8,
        eletCategory = 16,

        // Other names the callers use for the values above.
        LinearOrSurface = Parent,
        Punctiform = Symbolic
    }
}
