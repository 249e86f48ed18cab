using System;
using System.Collections.Generic;

using BriveVik.BrinoVik;
using BriveVik.Common;
using BriveVik.Common.Controls;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    /// <summary>
    /// Creates the load command for the given logical layers.
    /// </summary>
    public delegate CommandLoadSpecificLtt CreateCommandLoadSpecificLttDelegate(IEnumerable<ILogicalLayer> lls);

    internal enum DarstellungMatchingOptionen
    {
        /// <summary>
        /// Rules for finding a matching style when styles are moved between templates.
        /// </summary>
        AnalogUebertragen, // näheste Textart = gleiche Form, gleicher Index beim Übertragen
        Fehlerdarstellung, // soll die Fehlerdarstellung verwendet werden, wenn nichts passendes gefunden wird
    }

    internal enum DarstellungKopierOptionen
    {
        /// <summary>
        /// Decides whether styles are always copied or matched to existing ones by their label.
        /// </summary>
        ImmerKopieren, // Dann werden alle Darstellungen neu verwendet.
        VorhandeneUeberBezeichnungMatchen
    }

    /// <summary>
    /// Free objects are matched either by ID or by name.
    /// </summary>
    internal enum FreeObjectMatchingOptionen
    {
        MatchByID,
        MatchByName,

        // Another name the callers use for the value above.
        MatchByKey = MatchByID
    }

    /// <summary>
    /// Border texts are matched by ID, name, border segment or nearest neighbour.
    /// </summary>
    internal enum GrenztextMatchingOptionen
    {
        MatchByID,
        MatchByName,
        MatchByGrenzsegment,
        MatchByNearestNeighbour,

        // Another name the callers use: no matching means the same ID.
        KeineZuordnung = MatchByID,
    }
}
