/*
 * Declares the queries every Skia drawing target answers: resolution per axis, backing image,
 * technology and alpha support.
 */
namespace BriveVik.Drawing.Skia.Devices
{
    internal interface ISkiaDevice
    {
        float GetDpiX();
        float GetDpiY();
        IImage GetBackingImage();
        GraphicsTechnology GetTechnology();
        bool IsAlphaChannelSupported();
        ResolutionInformation GetResolutionInformation();
    }
}
