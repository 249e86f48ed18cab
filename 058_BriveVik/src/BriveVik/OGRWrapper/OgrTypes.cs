using System;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Welche Teile eines Features beim Lesen gebraucht werden. Je weniger, desto schneller.
    /// </summary>
    [Flags]
    public enum RequiredFeatureInfos : uint
    {
        None = 0,
        FID = 0x01,
        Geometry = 0x02,
        Extents = 0x04,
        Attributes = 0x08,
        Style = 0x10,
        /// <summary>Stile ohne Stiftangaben (nur Füllung, Symbol, Schrift).</summary>
        StylesIgnorePens = 0x20,
        /// <summary>Geometrie im Koordinatensystem der Datei, ohne Umprojektion.</summary>
        GeometryInLayerCoordinates = 0x40,
        Basic = FID | Extents,
        BasicPropertyInfos = FID | Extents | Attributes,
        DataContext = FID | Attributes,
        FullInfos = FID | Geometry | Extents | Attributes,
        All = FullInfos | Style
    }

    /// <summary>
    /// Antwort eines <see cref="FeatureOperation"/>: weiterlesen oder aufhören.
    /// </summary>
    [Flags]
    public enum FeatureOperationResult
    {
        Continue = 0,
        Next = Continue,
        TakeNext = Continue,
        ReadNextFeature = Continue,
        Success = Continue,
        End = 1,
        Break = End,
        Cancel = End,
        Finished = End
    }

    /// <summary>
    /// Wird für jedes gelesene Feature aufgerufen.
    /// </summary>
    public delegate FeatureOperationResult FeatureOperation(FeatureInfos featureInfos);

    /// <summary>
    /// Wie die Features einer Ebene gehalten werden.
    /// </summary>
    [Flags]
    public enum FeatureHandling
    {
        Default = 0,
        /// <summary>Jedes Feature wird als Kopie geliefert, die nicht entsorgt werden muss.</summary>
        CloneFeature = 1,
        /// <summary>Features werden erst beim ersten Zugriff gelesen (Web-Dienste).</summary>
        LazyLoadingEnabled = 2
    }

    /// <summary>
    /// Öffnungsmodus eines Datensatzes (GDAL_OF_*).
    /// </summary>
    [Flags]
    public enum OpenFlags : uint
    {
        OF_READONLY = 0x00,
        Update = 0x01
    }

    /// <summary>
    /// Einheiten der OGR-Stilangaben.
    /// </summary>
    public enum FeatureStyleUnits
    {
        World = 0,
        Pixels = 1,
        Points = 2,
        Mm100 = 3,
        Inches = 4
    }

    /// <summary>
    /// Was der Treiber eines Datensatzes schnell kann.
    /// </summary>
    [Flags]
    public enum DriverCapabilities
    {
        None = 0,
        /// <summary>Die Ausdehnung ist ohne Lesen aller Features bekannt.</summary>
        FastGetExtent = 1,
        /// <summary>Features können einzeln über ihre FID gelesen werden.</summary>
        RandomRead = 2,
        FastSpatialFilter = 4,
        FastFeatureCount = 8
    }
}
