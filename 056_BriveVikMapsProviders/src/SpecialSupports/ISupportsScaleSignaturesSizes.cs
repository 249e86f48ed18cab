/*
 * Scales the sizes of signatures by a single float factor.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ISupportsScaleSignaturesSizes
    {
        #region Interface ISupportsScaleSignaturesSizes

        void ScaleSignaturesSizes(float faktor);

        #endregion Interface ISupportsScaleSignaturesSizes
    }
}
