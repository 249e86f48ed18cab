using System;
using System.Collections.Generic;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Kopplung.EditController
{
    /// <summary>
    /// Bereich der zu analysierenden Geocoder-Definitionen.
    /// </summary>
    public enum AnalyseGeocoderDefinitionRanges : int
    {
        /// <summary>
        /// Every geocoder definition is analysed.
        /// </summary>
        All = 0,
        /// <summary>
        /// Only definitions bound to a layer are analysed.
        /// </summary>
        LayerBoundOnly = 1,
        /// <summary>
        /// Definitions bound to the map are left out.
        /// </summary>
        ExceptMapBound = 2,
        /// <summary>
        /// Only the active geocoder definitions.
        /// </summary>
        Active = 3,
        /// <summary>
        /// Only the definitions of the selected region.
        /// </summary>
        SelectedRegion = 4,
        /// <summary>
        /// Only map object geocoders may be used.
        /// </summary>
        OnlyMapGeocoders = 5,
        /// <summary>
        /// Map object geocoders may not be used.
        /// </summary>
        NoMapGeocoders = 6,
        /// <summary>
        /// Only definitions that give logical points.
        /// </summary>
        OnlyLogicalPoints = 7,
        /// <summary>
        /// The definitions as originally given, unchanged.
        /// </summary>
        AsOriginallyGiven = 8,
        /// <summary>
        /// No geocoder definition may be chosen.
        /// </summary>
        Disallow = 9
    }

    /// <summary>
    /// Bearbeitungs-Controller mit Zugriff auf Strukturen, Kopplung und Matchberechnung.
    /// </summary>
    public interface IEMEditingController : IAnalysisEditingController, IServiceProvider
    {
        /// <summary>
        /// All geographic structures available to this editing session.
        /// </summary>
        IEnumerable<IGeographicStructure> GetStructures();

        /// <summary>
        /// Manages the link definitions of this session.
        /// </summary>
        IKopplungController KopplungController { get; }

        /// <summary>
        /// Computes the match qualities of linked records.
        /// </summary>
        IMatchCalculator MatchCalculator { get; }
    }

    /// <summary>
    /// Verwaltet die Kopplungsdefinitionen.
    /// </summary>
    public interface IKopplungController
    {
        /// <summary>
        /// The editing controller is passed in explicitly rather than held by this controller.
        /// </summary>
        IEnumerable<IStructuralKopplungDefinition> GetRowValues(IEMEditingController editingController);

        /// <summary>
        /// Adds one row-value link definition.
        /// </summary>
        void AddRowValue(IStructuralKopplungDefinition rv);

        /// <summary>
        /// The container that new link components should preferably go into.
        /// </summary>
        WindowlessContainer GetPreferredContainer();

        bool AllowKopplungFilter { get; set; }

        KopplungTypes KopplungType { get; }

        /// <summary>
        /// Which range of geocoder definitions may be used for linking.
        /// </summary>
        AnalyseGeocoderDefinitionRanges GetAllowedKopplungTypes();
    }

    /// <summary>
    /// Art der Kopplung.
    /// </summary>
    public enum KopplungTypes : int
    {
        /// <summary>
        /// Default link type, value 0.
        /// </summary>
        Default = 0,
        Structural = 1,
        StructuralWithGeographicLayers = 2,
        /// <summary>
        /// No structural link: the records are placed through the geocoder alone.
        /// </summary>
        None = 3,
        /// <summary>
        /// Link to the objects of a map.
        /// </summary>
        Object = 4,
        /// <summary>
        /// Link to anchor points.
        /// </summary>
        Anchor = 5,
        /// <summary>
        /// Link to geocoded layers.
        /// </summary>
        GeocodedEbenen = 6,
        /// <summary>
        /// Link to displayable layers.
        /// </summary>
        AnzeigbareEbenen = 7,
        /// <summary>
        /// Link of an analysis table.
        /// </summary>
        AnalysisTable = 8,
        /// <summary>
        /// Link of an analysis layer.
        /// </summary>
        AnalysisLayer = 9,
        /// <summary>
        /// Plain coupling of a table.
        /// </summary>
        Kopplung = 10,
        /// <summary>
        /// Link used for positioning (placement of locations).
        /// </summary>
        Positioning = 11,
        /// <summary>
        /// Link by matching structure keys.
        /// </summary>
        StructureKeyMatch = 12
    }
}
