using BriveVik.Maps.Providers.Internal;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Coordinates
{
  /// <summary>
  /// Die Klasse implementiert die Schnittstelle IGeoCoordinate für einen Point im RLBW oder Leistungsbild.
  /// </summary>
  public class ElementGeoCoordinate : IGeoCoordinate
  {

    #region ILayerElement
    #region ctor
    /// <summary>
    /// Konstruktor. Erzeugt eine Instanz des IGeoCoordinate für das angegebene Element.
    /// </summary>
    public ElementGeoCoordinate(ILayerElement lel)
    {
      Element= lel;
    }
    
    /// <summary>
    /// Element, dessen Koordinaten dieses IGeoCoordinate liefert.
    /// </summary>
    public ILayerElement Element
    {
      get; 
      private set;
    }
    #endregion
    #endregion

    #region IGeoCoordinate

    /// <summary>
    /// Liefert die Koordinaten in der gewünschten Projektion.
    /// </summary>
    /// <param name="spatialReference">Neue Projektion.</param>
    /// <returns>Die Koordinaten in der gewünschten Projektion.</returns>
    public PointF ToPoint(SpatialReference spatialReference)
    {
      var nativeProj = this.GetNativeSpatialReference();

			// With neither a native nor a target projection, the representative point is returned
			// unchanged.
			if (ProjectionHelper.IsEmptyOrInvalidQuick(nativeProj) && ProjectionHelper.IsEmptyOrInvalidQuick(spatialReference))
			{
                return this.Element.RepresentativePoint;
			}

			// Otherwise conversion goes through GeoCoordinate, with the layer's projection
			// settings as the source.
			IGeoCoordinate gc= new GeoCoordinate(Element.RepresentativePoint, nativeProj);
      return gc.ToPoint(spatialReference);
    }

    /// <summary>
    /// Liefert die originale räumliche Referenz.
    /// </summary>
    public SpatialReference GetNativeSpatialReference()
    {
	    // Null when the element or its layer is missing, which IsEmptyOrInvalidQuick treats as
	    // empty.
	    return Element?.Layer?.ProjectionSettings;
    }

    /// <summary>
    /// Die Eigenschaft gibt true zurück, wenn die RepresentativePoints des Elements gültig sind, andernfalls false.
    /// </summary>
    public bool IsValid()
    {
      // Only the representative point is checked. The layer's projection settings play no part.
      return !this.Element.RepresentativePoint.IsEmpty;
    }

    #endregion
  }
}
