/*
 * Returns the elements in a rectangle given by ElementsInRectArgs and reports whether this lookup
 * is efficient.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IGetElementsInSupport
    {
        #region Interface IGetElementsInSupport

        ILayerElements GetIn(ElementsInRectArgs args);
        bool EfficientGetInSupported
        {
            get;
        }
        #endregion
    }
}
