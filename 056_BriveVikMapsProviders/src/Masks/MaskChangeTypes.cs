/*
 * Two kinds of mask change: MaskReplaced is 0 and MaskChange is 1.
 */
namespace BriveVik.Maps.Providers.Masks
{
    public enum MaskChangeTypes
    {
        MaskReplaced,
        MaskChange
    }
}
