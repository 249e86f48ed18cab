using Providers = BriveVik.Maps.Providers;

using Physical = BriveVik.Maps.Aggregation.Physical;

using System.Windows.Forms;
using System.ComponentModel;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Aggregation.Calculations
{
  #region IBaseLayerCalculation Interface

  // Alle Rechenfunktionen für Bausteinebenen müssen dieses Interface implementieren.
  /// <summary>
  /// Diese Schnittstelle beschreibt eine Berechnung für Attributwerte einer <see cref="IGeographicStructure">geographischen Ebene</see>.
  /// <seealso cref="Maps.Providers.IGeographicStructure"/>
  /// </summary>
  public interface IBaseLayerCalculation
  {
    #region Operations

    /// <summary>
    /// Get/sets the reference connecting the layer that contains the data defining the aggregated values (e.g. population)
    /// to the layer where the calculation ist performed
    /// (e.g. calculating population for stattistical districts based on french communes admininistrative units)
    /// </summary>
    Physical.AggregationStructure Struktur { get; set; }

    /// <summary>
    /// Gets/sets the layer where the calculation ist performed.
    /// </summary>
    Providers.IGeographicStructure Bausteine { get; set; }

    #endregion
  }
  #endregion

  #region IBaseLayerCalculationProperties Interface

  /// <summary>
  /// Optional companion interface for calculations that expose settings a property grid can edit.
  /// </summary>
  public interface IBaseLayerCalculationProperties
  {
    /// <summary>
    /// An empty collection means the calculation has nothing editable.
    /// </summary>
    PropertyDescriptorCollection GetEditableSettings();
  }

  #endregion

  #region IBausteinAggregatAnalyse Interface

  /// <summary>
  /// Wraps one calculation so it can be saved as XML and disposed with the component.
  /// </summary>
  public interface IBausteinAggregatAnalyse : ILTComponent, System.Xml.Serialization.IXmlSerializable, System.IDisposable
  {
    #region Properties

    /// <summary>
    /// Settable, so the calculation can be swapped without recreating the analysis.
    /// </summary>
    IBaseLayerCalculation Berechnung { get; set; }

    #endregion
  }

  #endregion
}
