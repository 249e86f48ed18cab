/*
 * Names kinds of element metadata and lets a layer map each kind to a property name.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public enum LayerElementMetaDatas
    {
        Key,
        Name,
        /// <summary>
        /// Key is 0 and Name is 1, then Farbe jumps to 256, so Flaeche is 257, Umfang 258 and
        /// Laenge 259.
        /// </summary>
        Farbe = 256,
        Flaeche,
        Umfang,
        Laenge,
    }

    public interface ILayerElementsMetadata
    {
        #region Interface ILayerElementsMetadata

        string GetElementPropertyName(LayerElementMetaDatas lemd);
        #endregion
    }
}
